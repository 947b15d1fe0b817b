/*
 * Offers the same settings surface as the client engine, but swaps product-group selection for
 * item lookups on the flat menu.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Flat;

using System;

namespace DalleRio.Application.Menu.Engine
{
    public interface IMenuEngine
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

        /// <summary>
        /// Takes type, public ID, name and price together; the two lookups below each match on a
        /// single key.
        /// </summary>
        FlatItem GetItem(ItemTypes itemType, string publicId, string name, decimal price);
        FlatItem GetItemByPublicId(string publicId);
        FlatItem GetItemByName(string name);
    }
}
