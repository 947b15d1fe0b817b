/*
 * Builds a menu in memory by adding product groups, sub groups, choice groups, products and
 * choices to a MenuDescription, with taxes and language taken from, and added to, the
 * MenuMasterData passed on every call. Groups and choices are reused when one of the same type and
 * default-language name already exists, while products are always added anew. A display order that
 * is not given becomes the highest sibling order plus 10, and a missing public id comes from the
 * injected generator. A group must exist in the description before items are added to it, because
 * AddItem finds the target collection by id there.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;

namespace DalleRio.Application.Menu.Import;

public class MenuImporterBase
{
    readonly IPublicIdGenerator _publicIdGenerator;

    public MenuImporterBase(IPublicIdGenerator publicIdGenerator)
    {
        _publicIdGenerator = publicIdGenerator;
    }

    public Collection AddOrGetProductGroup(
        string name,
        int? displayOrder,
        Collection? parent,
        MenuMasterData menuMasterData,
        MenuDescription menuDescription)
    {
        // A parent makes the group a SubProductGroup that is looked up and linked under that
        // parent; without one it is a top-level ProductGroup.
        return parent is not null
            ? AddOrGetCollection (
                collectionType: CollectionTypes.SubProductGroup,
                name: name,
                displayOrder: displayOrder,
                parent: parent,
                menuMasterData: menuMasterData,
                menuDescription: menuDescription
            )
            : AddOrGetCollection (
                collectionType: CollectionTypes.ProductGroup,
                name: name,
                displayOrder: displayOrder,
                parent: null,
                menuMasterData: menuMasterData,
                menuDescription: menuDescription
            );
    }

    public Collection AddOrGetChoiceGroup(
        string name,
        int? displayOrder,
        MenuMasterData menuMasterData,
        MenuDescription menuDescription)
    {
        return AddOrGetCollection (
            collectionType: CollectionTypes.ChoiceGroup,
            name: name,
            displayOrder: displayOrder,
            parent: null,
            menuMasterData: menuMasterData,
            menuDescription: menuDescription
        );
    }

    public Item AddProduct(string name, string? description, decimal price, decimal? taxPercentage, string? imageUrl, string? publicId, int? displayOrder, Collection productGroup, MenuMasterData menuMasterData, MenuDescription menuDescription)
    {
        return AddItem (
            name: name,
            description: description,
            price: price,
            taxPercentage: taxPercentage,
            imageUrl: imageUrl,
            publicId: publicId,
            displayOrder: displayOrder,
            collectionId: productGroup.Id,
            menuMasterData: menuMasterData,
            menuDescription: menuDescription
        );
    }

    public Item AddOrGetChoice(string name, string? description, decimal price, decimal? taxPercentage, string? imageUrl, string? publicId, int? displayOrder, Collection choiceGroup, MenuMasterData menuMasterData, MenuDescription menuDescription)
    {
        // Choices are matched by their name in the menu's default language, falling back to
        // English when none is set.
        SupportedLanguages? language = menuMasterData.DefaultLanguage ?? SupportedLanguages.English;

        // A matching choice is returned as it is, so its price and description are not updated
        // from the new input.
        return choiceGroup.Items.NullAsEnumerable().FirstOrDefault (x => x.Name.GetTranslation (language, language) == name)
            ?? AddItem (
                name: name,
                description: description,
                price: price,
                taxPercentage: taxPercentage,
                imageUrl: imageUrl,
                publicId: publicId,
                displayOrder: displayOrder,
                collectionId: choiceGroup.Id,
                menuMasterData: menuMasterData,
                menuDescription: menuDescription
            );
    }

    public void AddChoiceGroupToProduct(Guid productId, Guid choiceGroupId, MenuMasterData menuMasterData, MenuDescription menuDescription)
    {
        // The product is searched only among items of product and sub product groups, so an id
        // belonging to a choice yields no link.
        Item? product = menuDescription.Collections?
            .Where (x => x.CollectionType is CollectionTypes.ProductGroup or CollectionTypes.SubProductGroup)
            .SelectMany (x => x.Items.NullAsEnumerable())
            .FirstOrDefault (x => x.Id == productId);

        Collection? choiceGroup = menuDescription.Collections?.FirstOrDefault (x => x.Id == choiceGroupId);

        // Nothing is added when the product is not found or already references the choice group;
        // the new reference takes the choice group's own display order.
        if (product is not null && !product.CollectionReferences.NullAsEnumerable().Any(x => x.CollectionId == choiceGroupId)) {
             (product.CollectionReferences ??= new List<CollectionReference>())
                .Add (new CollectionReference
                {
                    Id = Guid.NewGuid (),
                    CollectionId = choiceGroupId,
                    Components = new List<IComponent> {
                        new DisplayOrderComponent {
                            Id = Guid.NewGuid (),
                            DisplayOrder = choiceGroup!.GetDisplayOrder()
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Shared lookup-or-create for all three group kinds; a found collection is returned unchanged,
    /// so a given display order applies only to new collections.
    /// </summary>
    Collection AddOrGetCollection(CollectionTypes collectionType, string name, int? displayOrder, Collection? parent, MenuMasterData menuMasterData, MenuDescription menuDescription)
    {
        SupportedLanguages? language = menuMasterData.DefaultLanguage ?? SupportedLanguages.English;

        // Collections are keyed by type and default-language name, so the same name may exist once
        // per type, and a sub group once per parent.
        Collection? collection = menuDescription.Collections?.FirstOrDefault (x =>
            x.CollectionType == collectionType
            && x.Name.GetTranslation (language, language) == name
            && (parent is null || parent.CollectionReferences.NullAsEnumerable().Any (r => r.CollectionId == x.Id))
        );

        if (collection is null)
        {
            collection = new Collection
            {
                Id = Guid.NewGuid (),
                CollectionType = collectionType,
                Name = GetTranslationableString (name, menuMasterData),
                Description = GetTranslationableString (string.Empty, menuMasterData),
                Items = new List<Item> ()
            };

            (menuDescription.Collections ??= new List<Collection> ()).Add (collection);

            // The parent records the new group by id through a CollectionReference, which is also
            // what the lookup above uses to scope sub groups to that parent.
            if (parent is not null)
            {
                (parent.CollectionReferences ??= new List<CollectionReference>())
                    .Add(new CollectionReference
                {
                    Id = Guid.NewGuid (),
                    CollectionId = collection.Id,
                });
            }

            // Without a given order, the new collection goes after its siblings: the parent's
            // children for a sub group, otherwise all collections of the same type. With siblings
            // at 10 and 20 it gets 30; with none it gets 10.
            if (!displayOrder.HasValue)
            {
                int lastDisplayOrder = parent is not null
                    ? menuDescription.Collections
                        .Where (c => parent.CollectionReferences.Select (x => x.CollectionId).Contains (c.Id))
                        .MaxBy (x => x.GetDisplayOrder (0))?.GetDisplayOrder (0) ?? 0
                    : menuDescription.Collections
                        .Where (x => x.CollectionType == collectionType)
                        .MaxBy (x => x.GetDisplayOrder (0))?.GetDisplayOrder (0) ?? 0;

                displayOrder = lastDisplayOrder + 10;
            }

            collection.UpsertOrRemoveComponent<DisplayOrderComponent> (
                insert: c => c.DisplayOrder = displayOrder,
                predicate: c => c.DisplayOrder == 0
            );
        }

        return collection;
    }

    Item AddItem(string name, string? description, decimal price, decimal? taxPercentage, string? imageUrl, string? publicId, int? displayOrder, Guid collectionId, MenuMasterData menuMasterData, MenuDescription menuDescription)
    {
        // Items get the menu's default tax unless a percentage is given, in which case the tax
        // with that percentage is used or a new one is created.
        Guid? taxId = menuMasterData.Tax.DefaultTaxId;

        if (taxPercentage.HasValue)
        {
            Tax? tax = menuMasterData.Tax.Taxes.FirstOrDefault (x => x.Percentage == taxPercentage) ?? AddTaxToMenu (menuMasterData, taxPercentage.Value);

            taxId = tax.Id;
        }

        // A blank public id is replaced by a generated one, and the generator receives the public
        // ids of the items in every collection that has items.
        Item item = new Item
        {
            Id = Guid.NewGuid (),
            Name = GetTranslationableString (name, menuMasterData),
            Description = GetTranslationableString (description, menuMasterData),
            Price = price,
            TaxId = taxId,
            PublicId = publicId.IsNotNullOrWhiteSpace() ? publicId : _publicIdGenerator.Generate (menuMasterData.PublicIdGeneratorOptions, menuDescription.Collections.Where (i => i.Items.IsNotNull ()).SelectMany (i => i.Items).Select (i => i.PublicId))
        };

        // An image component is added only when a non-blank image URL is given.
        if (imageUrl.IsNotNullOrWhiteSpace ())
        {
            item.UpsertOrRemoveComponent<ImageComponent> (
                insert: c => c.ImageSource = imageUrl,
                predicate: c => string.IsNullOrEmpty (c.ImageSource)
            );
        }

        Collection? collection = menuDescription.Collections!.FirstOrDefault (x => x.Id == collectionId);

        // The default order follows the last item of the target collection, so a product added to
        // a group with items at 10 and 20 gets 30.
        if (!displayOrder.HasValue)
        {
            int lastDisplayOrder = collection?.Items.NullAsEnumerable().MaxBy(x => x.GetDisplayOrder(0))?.GetDisplayOrder(0) ?? 0;
            displayOrder = lastDisplayOrder + 10;
        }

        item.UpsertOrRemoveComponent<DisplayOrderComponent> (
            insert: c => c.DisplayOrder = displayOrder,
            predicate: c => c.DisplayOrder == 0
        );

        // If no collection has that id, the item is still built and returned but is not attached
        // to any collection.
        if (collection is not null)
        {
            (collection.Items ??= new List<Item> ()).Add (item);
        }

        return item;
    }

    /// <summary>
    /// All imported text is stored under the default language, or under English when the menu has
    /// none.
    /// </summary>
    TranslationableString GetTranslationableString(string? value, MenuMasterData menuMasterData) => TranslationableString.For (menuMasterData.DefaultLanguage ?? SupportedLanguages.English, value);

    /// <summary>
    /// Creates an active tax named after its percentage, for example "Imported vat (21)" for 21,
    /// and appends it to the menu so later items with the same percentage reuse it.
    /// </summary>
    Tax AddTaxToMenu(MenuMasterData menuMasterData, decimal taxPercentage)
    {
        var tax = new Tax
        {
            Id = Guid.NewGuid (),
            Name = TranslationableString.For (menuMasterData.DefaultLanguage ?? SupportedLanguages.English, $"Imported vat ({taxPercentage})"),
            Active = true,
            Percentage = taxPercentage
        };

        menuMasterData.Tax.Taxes.Add (item: tax);

        return tax;
    }
}
