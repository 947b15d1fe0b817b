/*
 * Builds a comparison model of a menu for one sales channel and one language, then compares the
 * current menu against the target menu. GenerateMenuDiff calls GenerateMenu twice, giving nodes of
 * the current tree Deleted and nodes of the target tree Added as their initial state, and passes
 * the target tree to the current tree's Diff. GenerateMenu walks product groups, their sub-product
 * groups, products, choice groups and choices, attaching availability per sales area and prices to
 * each node. The nested local functions share the resolved language, sales area IDs, channel ID
 * and initial state captured from the enclosing method. Each list of menu nodes is ordered by
 * display order and then by name.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;

namespace DalleRio.Application.Menu.Differ;

[Binding(typeof(IMenuDiffEngine))]
internal class MenuDiffEngine : IMenuDiffEngine
{
    /// <summary>
    /// The value returned is the current menu's tree after Diff has been called with the target
    /// tree; the target tree is not returned. Both trees are built with the same language and sales
    /// channel.
    /// </summary>
    public MenuDiff GenerateMenuDiff(MenuDiffContext context, SupportedLanguages language, Guid salesChannelId)
    {
        // Nodes built from the current menu start as Deleted and nodes from the target start as
        // Added, except disabled, non-deleted nodes, which start as Disabled.
        var currentDiff = GenerateMenu(context.Current, language, salesChannelId, MenuDiffState.Deleted);
        var targetDiff = GenerateMenu(context.Target, language, salesChannelId, MenuDiffState.Added);

        currentDiff.Diff(targetDiff);

        return currentDiff;
    }

    /// <summary>
    /// initialState is stamped on every node, availability entry and price generated here. The one
    /// exception is a node whose collection or item is disabled but not deleted, which gets
    /// Disabled instead.
    /// </summary>
    private static MenuDiff GenerateMenu(MenuDiffContextMenu menuDiffContextMenu, SupportedLanguages requestedLanguage, Guid salesChannelId, MenuDiffState initialState)
    {
        var masterData = menuDiffContextMenu.MasterData;
        var menuDescription = menuDiffContextMenu.Description;
        // The requested language is used only when the menu enables it; otherwise the default
        // language is used, which may be null. The backup falls back to English when no default is
        // set.
        var language = masterData.EnabledLanguages?.Contains(requestedLanguage) == true ? requestedLanguage : masterData.DefaultLanguage;
        var backupLanguage = masterData.DefaultLanguage ?? SupportedLanguages.English;

        // When the master data has no sales area list, the ID sequence is empty. Every
        // availability list then stays empty, and each item gets only the channel-wide price with
        // a null sales area.
        var salesAreaIds = masterData.SalesArea?.SalesAreas?.Select(i => i.Id).ToList() ?? Enumerable.Empty<Guid>();

        // Only collections of type ProductGroup become top-level groups. After construction, a
        // group with neither products nor sub-product groups is dropped, and the rest are ordered
        // by display order, then name.
        return new MenuDiff
        {
            SalesChannelId = salesChannelId,
            Productgroups = menuDescription.Collections
                .Where(i =>
                    i.CollectionType is CollectionTypes.ProductGroup)
                .Select(collection =>
                {
                    // One availability entry per sales area, taken from the collection's own
                    // availability for this sales channel and area.
                    var productGroup = new MenuDiffProductgroup
                    {
                        MenuDiffAvailabilities = salesAreaIds.Select(i => new MenuDiffAvailability
                        {
                            IsAvailable = collection.IsAvailable(menuDescription, salesChannelId, i),
                            State = initialState,
                            SalesAreaId = i
                        })
                        .ToList()
                    };

                    // The same state rule is used for every node type: a node that is deleted or
                    // not disabled keeps initialState, and only a disabled, non-deleted node
                    // becomes Disabled. For example, IsDeleted null with IsDisabled true gives
                    // Disabled, while IsDeleted true with IsDisabled true keeps initialState.
                    // IsDisabled null counts as not disabled.
                    productGroup.State = collection.IsDeleted == true || collection.IsDisabled != true ? initialState : MenuDiffState.Disabled;
                    productGroup.Id = collection.Id;
                    productGroup.Name = collection.Name.GetTranslation(language, backupLanguage);
                    productGroup.Description = collection.Description.GetTranslation(language, backupLanguage);
                    productGroup.DisplayOrder = collection.GetDisplayOrder();
                    // Groups read this component only from the collection itself, whereas items
                    // use the recursive lookup.
                    productGroup.PrintIndividualKitchenReceipt = collection.GetComponent<PrintIndividualKitchenReceiptComponent>()?.Enabled ?? false;

                    // A referenced collection qualifies only if it is a ProductGroup or
                    // SubProductGroup with at least one item. Its generated group is kept only if
                    // it has products. Whether any group survived is captured in
                    // hasSubProductGroups, which gates the group's own products below.
                    productGroup.SubProductgroups = collection.CollectionReferences
                        .NullAsEnumerable()
                        .Select(i => new { CollectionReference = i, Collection = menuDescription.GetCollection(i) })
                        .Where(i =>
                            i.IsNotNull()
                            && i.Collection.CollectionType is CollectionTypes.ProductGroup or CollectionTypes.SubProductGroup
                            && i.Collection.Items?.Any() == true)
                        .Select(i =>
                            GenerateSubProductGroup(i.CollectionReference, i.Collection))
                        .Where(i => i is not null && i.Products.Any())
                        .Out(i => i.Any(), out var hasSubProductGroups)
                        .NullAsEnumerable()
                        .OrderBy(i => i.DisplayOrder)
                        .ThenBy(i => i.Name)
                        .ToList();

                    // The condition given to SelectIf requires that no sub-product group survived.
                    // Products built here get no collection reference, so their availability
                    // combines the group's availability with the item's own.
                    productGroup.Products = collection.Items
                        .NullAsEnumerable()
                        .SelectIf(i => !hasSubProductGroups && i.Any(), i =>
                            GenerateProduct(null, collection, i))
                        .NullAsEnumerable()
                        .OrderBy(i => i.DisplayOrder)
                        .ThenBy(i => i.Name)
                        .ToList();

                    productGroup.IsDeleted = collection.IsDeleted ?? false;
                    productGroup.IsDisabled = collection.IsDisabled ?? false;

                    return productGroup;

                    // Builds one sub-product group from the reference that links it into the
                    // parent group. Its availability per sales area requires both the reference
                    // and the referenced collection to be available.
                    MenuDiffSubProductgroup GenerateSubProductGroup(CollectionReference collectionReference, Collection subProductGroupCollection)
                    {
                        var subProductGroup = new MenuDiffSubProductgroup
                        {
                            MenuDiffAvailabilities = salesAreaIds.Select(i => new MenuDiffAvailability
                            {
                                IsAvailable = collectionReference.IsAvailable(menuDescription, salesChannelId, i) && subProductGroupCollection.IsAvailable(menuDescription, salesChannelId, i),
                                State = initialState,
                                SalesAreaId = i
                            }).ToList()
                        };

                        subProductGroup.State = subProductGroupCollection.IsDeleted == true || subProductGroupCollection.IsDisabled != true ? initialState : MenuDiffState.Disabled;
                        subProductGroup.Id = subProductGroupCollection.Id;
                        subProductGroup.Description = subProductGroupCollection.Description.GetTranslation(language, backupLanguage);
                        subProductGroup.Name = subProductGroupCollection.Name.GetTranslation(language, backupLanguage);
                        subProductGroup.DisplayOrder = subProductGroupCollection.GetDisplayOrder();
                        subProductGroup.PrintIndividualKitchenReceipt = subProductGroupCollection.GetComponent<PrintIndividualKitchenReceiptComponent>()?.Enabled ?? false;

                        // Products are built with this group's reference, so their availability
                        // follows the reference alone. Null results are dropped before sorting.
                        subProductGroup.Products = subProductGroupCollection.Items.NullAsEnumerable()
                            .Select(product => GenerateProduct(collectionReference, subProductGroupCollection, product))
                            .Where(i => i is not null)
                            .NullAsEnumerable()
                            .OrderBy(i => i.DisplayOrder)
                            .ThenBy(i => i.Name)
                            .ToList();

                        subProductGroup.IsDeleted = subProductGroupCollection.IsDeleted ?? false;
                        subProductGroup.IsDisabled = subProductGroupCollection.IsDisabled ?? false;

                        return subProductGroup;
                    }

                    // Builds a product by reusing Generate for the shared fields, then replacing
                    // the availability list that Generate took from the item. With a collection
                    // reference, each sales area's availability is the reference's availability
                    // alone. Without one, it is the collection's availability AND the item's.
                    MenuDiffProduct GenerateProduct(CollectionReference? collectionReference, Collection collection, Item product)
                    {
                        var diffProduct = Generate<MenuDiffProduct>(product);

                        diffProduct.MenuDiffAvailabilities = salesAreaIds.Select(i =>
                        {
                            return new MenuDiffAvailability
                            {
                                IsAvailable = collectionReference is { } ? collectionReference.IsAvailable(menuDescription, salesChannelId, i) : (collection.IsAvailable(menuDiffContextMenu.Description, salesChannelId, i) && product.IsAvailable(menuDiffContextMenu.Description, salesChannelId, i)),
                                State = initialState,
                                SalesAreaId = i
                            };
                        }).ToList();

                        // Choice groups come from the item's own collection references, and only
                        // referenced collections of type ChoiceGroup are kept.
                        diffProduct.ChoiceGroups = product.CollectionReferences.NullAsEnumerable()
                            .Select(i => new { CollectionReference = i, Collection = menuDescription.GetCollection(i) })
                            .Where(i => i.Collection.CollectionType is CollectionTypes.ChoiceGroup)
                            .Select(i => GenerateChoiceGroup(i.CollectionReference, i.Collection))
                            .NullAsEnumerable()
                            .OrderBy(i => i.DisplayOrder)
                            .ThenBy(i => i.Name)
                            .ToList();

                        // After sorting, choice groups are numbered from 1 in order. Three groups
                        // sorted by display order and name get Group values 1, 2 and 3.
                        var group = 1;
                        diffProduct.ChoiceGroups.ForEach(i => i.Group = group++);

                        return diffProduct;
                    }

                    // Availability per sales area requires both the reference and the referenced
                    // choice group collection to be available.
                    MenuDiffChoiceGroup GenerateChoiceGroup(CollectionReference? collectionReference, Collection collection)
                    {
                        var diffChoiceGroup = new MenuDiffChoiceGroup
                        {
                            MenuDiffAvailabilities = salesAreaIds.Select(i => new MenuDiffAvailability
                            {
                                IsAvailable = collectionReference.IsAvailable(menuDescription, salesChannelId, i) && collection.IsAvailable(menuDescription, salesChannelId, i),
                                State = initialState,
                                SalesAreaId = i
                            }).ToList()
                        };

                        diffChoiceGroup.State = collection.IsDeleted == true || collection.IsDisabled != true ? initialState : MenuDiffState.Disabled;
                        diffChoiceGroup.Id = collection.Id;
                        diffChoiceGroup.Name = collection.Name.GetTranslation(language, backupLanguage);
                        diffChoiceGroup.Description = collection.Description.GetTranslation(language, backupLanguage);
                        diffChoiceGroup.DisplayOrder = collection.GetDisplayOrder();
                        // For each value, the reference's ChoiceGroupComponent takes precedence
                        // over the collection's, defaulting to 0. If the reference has no
                        // component and the collection's MaximalChoiceCount is 3, MaximalCount is
                        // 3. If the reference's component has a null maximum, the collection's
                        // value is used.
                        diffChoiceGroup.MaximalCount = collectionReference.GetComponent<ChoiceGroupComponent>()?.MaximalChoiceCount ?? collection.GetComponent<ChoiceGroupComponent>()?.MaximalChoiceCount ?? 0;
                        diffChoiceGroup.MinimalCount = collectionReference.GetComponent<ChoiceGroupComponent>()?.MinimalChoiceCount ?? collection.GetComponent<ChoiceGroupComponent>()?.MinimalChoiceCount ?? 0;
                        // Each item of the choice group collection becomes a choice through
                        // Generate, with availability from the item alone.
                        diffChoiceGroup.Choices = collection.Items.NullAsEnumerable()
                            .Select(i => Generate<MenuDiffChoice>(i))
                            .Where(i => i is not null)
                            .NullAsEnumerable()
                            .OrderBy(i => i.DisplayOrder)
                            .ThenBy(i => i.Name)
                            .ToList();

                        diffChoiceGroup.IsDeleted = collection.IsDeleted ?? false;
                        diffChoiceGroup.IsDisabled = collection.IsDisabled ?? false;

                        return diffChoiceGroup;
                    }

                    // Fills the fields shared by products and choices. Availability per sales area
                    // comes from the item alone, and GenerateProduct overwrites it for products.
                    T Generate<T>(Item item)
                        where T : MenuDiffItem, new()
                    {
                        var diffItem = new T
                        {
                            MenuDiffAvailabilities = salesAreaIds.Select(i => new MenuDiffAvailability
                            {
                                IsAvailable = item.IsAvailable(menuDiffContextMenu.Description, salesChannelId, i),
                                State = initialState,
                                SalesAreaId = i
                            }).ToList()
                        };

                        diffItem.State = item.IsDeleted == true || item.IsDisabled != true ? initialState : MenuDiffState.Disabled;
                        diffItem.Id = item.Id;
                        diffItem.PublicId = item.PublicId;
                        diffItem.Description = item.Description.GetTranslation(language, backupLanguage);
                        diffItem.Name = item.Name.GetTranslation(language, backupLanguage);
                        diffItem.DisplayOrder = item.GetDisplayOrder();
                        diffItem.Prices = GenerateProductPrices(item);
                        // SoldOut is true when any SoldOutComponent from the recursive lookup
                        // reports IsSoldOut true. A null IsSoldOut counts as false, and an empty
                        // or null result gives false.
                        diffItem.SoldOut = menuDescription.GetComponentsRecursive<SoldOutComponent>(item).NullAsEnumerable().Any(i => i.IsSoldOut.NullAsFalse());
                        // Allergens and labels fall back to 0 when no component is found; the
                        // boolean flags below fall back to false.
                        diffItem.Allergens = menuDescription.GetComponentRecursive<AllergensComponent>(item)?.Allergens ?? 0;
                        diffItem.Labels = menuDescription.GetComponentRecursive<LabelsComponent>(item)?.Labels ?? 0;
                        diffItem.GroupOnReceipt = menuDescription.GetComponentRecursive<GroupOnReceiptComponent>(item)?.Enabled ?? false;
                        diffItem.PrintIndividualKitchenReceipt = menuDescription.GetComponentRecursive<PrintIndividualKitchenReceiptComponent>(item)?.Enabled ?? false;
                        diffItem.IsDeleted = item.IsDeleted ?? false;
                        diffItem.IsDisabled = item.IsDisabled ?? false;

                        return diffItem;
                    }

                    // Returns one price per sales area, followed by one channel-wide price whose
                    // SalesAreaId is null. With two sales areas the list has three entries.
                    // Item.TaxId must have a value, because reading Value on a null nullable
                    // throws InvalidOperationException. A null Price is passed as 0.
                    List<MenuDiffPrice> GenerateProductPrices(Item item)
                    {
                        // For each sales area, GetPricingInformation resolves a price and tax ID
                        // from the item's base price and tax. The tax name and percentage are then
                        // looked up in the master data by the resolved tax ID, and a null
                        // percentage becomes 0.
                        var pricings = salesAreaIds.Select(i =>
                            new
                            {
                                PricingInformation = item.GetPricingInformation(item.TaxId!.Value, item.Price ?? 0, salesChannelId, i), SalesAreaId = i
                            })
                            .Select(i =>
                                new MenuDiffPrice
                                {
                                    Price = i.PricingInformation.Price,
                                    TaxId = i.PricingInformation.TaxId,
                                    SalesAreaId = i.SalesAreaId,
                                    State = initialState,
                                    TaxName = masterData.Tax.Taxes.FirstOrDefault(y => y.Id == i.PricingInformation.TaxId).Name.GetTranslation(language, backupLanguage),
                                    TaxPercentage = masterData.Tax.Taxes.FirstOrDefault(y => y.Id == i.PricingInformation.TaxId).Percentage ?? 0
                                });

                        // The channel-wide entry uses the item's own price and tax ID directly
                        // instead of pricing information, and it is appended after all sales area
                        // entries.
                        return pricings.Concat(new MenuDiffPrice
                        {
                            Price = item.Price ?? 0,
                            TaxId = item.TaxId!.Value,
                            SalesAreaId = null,
                            State = initialState,
                            TaxName = masterData.Tax.Taxes.FirstOrDefault(y => y.Id == item.TaxId).Name.GetTranslation(language, backupLanguage),
                            TaxPercentage = masterData.Tax.Taxes.FirstOrDefault(y => y.Id == item.TaxId).Percentage ?? 0,
                        }.AsList()).ToList();
                    }
                }).Where(i => i.IsNotNull() && (i.Products.IsNotNullOrEmpty() || i.SubProductgroups.IsNotNullOrEmpty()))
                .OrderBy(i => i.DisplayOrder)
                .ThenBy(i => i.Name)
                .ToList()
        };
    }
}
