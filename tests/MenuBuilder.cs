/*
 * Test fixture that assembles a menu description and its master data in memory. Group adds a
 * collection to Description, Product adds an item to a given collection, and Reference creates a
 * link by id that the caller assigns. Engine wraps the builder's Description and MasterData into a
 * menu model and asks a factory, resolved from a new service provider, to create an engine for one
 * area and language.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Engine;
using MenuModel = DalleRio.Application.Menu.Engine.Menu;

namespace DalleRio.Application.Menu.Tests;

/// <summary>
/// Builds a small menu in English (Dutch enabled too) with a default tax of 9% and two sales areas.
/// </summary>
public class MenuBuilder
{
    /// <summary>
    /// Static, so every builder in a run shares one sales channel. Engine passes it as the channel,
    /// and tests use it to target price modifiers.
    /// </summary>
    public static readonly Guid Channel = Guid.NewGuid();

    public readonly Tax DefaultTax = NewTax("Low", 9);
    public readonly SalesArea AreaA = new() { Id = Guid.NewGuid(), Name = Text("Terrace") };
    public readonly SalesArea AreaB = new() { Id = Guid.NewGuid(), Name = Text("Inside") };
    public readonly MenuMasterData MasterData;
    public readonly MenuDescription Description = new();

    public MenuBuilder()
    {
        // Time blocks start as an empty list so that tests can Add to it directly.
        MasterData = new MenuMasterData
        {
            DefaultLanguage = SupportedLanguages.EN,
            EnabledLanguages = [SupportedLanguages.EN, SupportedLanguages.NL],
            Tax = new TaxData { DefaultTaxId = DefaultTax.Id, Taxes = [DefaultTax] },
            SalesArea = new SalesAreaData { SalesAreas = [AreaA, AreaB] },
            TimeBlockData = new TimeBlockData { TimeBlocks = [] },
            PublicIdGeneratorOptions = new PublicIdGeneratorOptions()
        };
    }

    /// <summary>
    /// Only the English translation is set. Other languages are added with Set.
    /// </summary>
    public static TranslationableString Text(string english) => TranslationableString.For(SupportedLanguages.EN, english);

    public static Tax NewTax(string name, decimal percentage) => new() { Id = Guid.NewGuid(), Name = Text(name), Percentage = percentage, Active = true };

    /// <summary>
    /// Unlike NewTax, this adds the tax to the master data's tax list.
    /// </summary>
    public Tax AddTax(string name, decimal percentage)
    {
        var tax = NewTax(name, percentage);
        MasterData.Tax.Taxes.Add(tax);
        return tax;
    }

    public Collection Group(string name, CollectionTypes type = CollectionTypes.ProductGroup, int? displayOrder = null)
    {
        // Items starts as an empty list because Product adds to it with a null-forgiving access.
        var collection = new Collection { Id = Guid.NewGuid(), Name = Text(name), CollectionType = type, Items = [] };
        if (displayOrder.HasValue)
        {
            collection.AddComponent(new DisplayOrderComponent { DisplayOrder = displayOrder });
        }

        Description.Collections.Add(collection);
        return collection;
    }

    public static Item Product(Collection group, string name, decimal price = 2.5m, string? publicId = null, int? displayOrder = null)
    {
        // When no public id is given, the item's name is used as its public id.
        var item = new Item { Id = Guid.NewGuid(), Name = Text(name), Price = price, PublicId = publicId ?? name };
        if (displayOrder.HasValue)
        {
            item.AddComponent(new DisplayOrderComponent { DisplayOrder = displayOrder });
        }

        group.Items!.Add(item);
        return item;
    }

    /// <summary>
    /// The reference holds only the target's id and is not attached anywhere, so the caller must
    /// assign it.
    /// </summary>
    public static CollectionReference Reference(Collection to) => new() { Id = Guid.NewGuid(), CollectionId = to.Id };

    /// <summary>
    /// Area defaults to AreaA. Each call builds a new service provider and passes the builder's
    /// live Description and MasterData.
    /// </summary>
    public IMenuEngine Engine(SalesArea? area = null, SupportedLanguages language = SupportedLanguages.EN)
        => Services.Get<IMenuEngineFactory>().Create(new MenuModel { Id = Guid.NewGuid(), Name = "Test", Description = Description, MasterData = MasterData }, language, Channel, (area ?? AreaA).Id, Guid.Empty);
}
