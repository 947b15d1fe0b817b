/*
 * Read-only menu engine for clients, exposing the menu's identity, description, master data,
 * language and backup language, sales channel and area, and default tax. GetTax resolves other tax
 * IDs, GenerateMenu builds the flat menu, and GetSelectedFlatProductGroup fetches one flat product
 * group by its ID.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Flat;

using System;

namespace DalleRio.Application.Menu.Engine
{
    public interface IMenuClientEngine
    {
        Guid Id { get; }
        string Name { get; }

        MenuDescription MenuDescription { get; }
        MenuMasterData MenuMasterData { get; }

        SupportedLanguages BackupLanguage { get; }
        SupportedLanguages Language { get; }

        Guid SalesChannelId { get; }
        Guid SalesAreaId { get; }
        Guid DefaultTaxId { get; }
        Tax DefaultTax { get; }

        Tax GetTax(Guid taxId);

        FlatMenu GenerateMenu();

        FlatProductGroup GetSelectedFlatProductGroup(Guid flatProductGroupId);
    }
}
