using System;
using System.Collections.Generic;
using System.Linq;
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Flat;
using DalleRio.Application.Menu.Components;

namespace DalleRio.Application.Menu.Engine
{
    /// <summary>
    /// Represents the <see cref="MenuEngine"/> class.
    /// </summary>
    internal class MenuEngine : IMenuEngine, IMenuClientEngine
    {
        /// <summary>
        /// Represents the default <see cref="Tax"/>.
        /// </summary>
        private Tax _defaultTax;

        /// <summary>
        /// Gets the default <see cref="Tax"/>.
        /// </summary>
        public Tax DefaultTax => _defaultTax ??= MenuMasterData.Tax.Taxes.FirstOrDefault(i => i.Id == DefaultTaxId);

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        public SupportedLanguages Language { get; }

        /// <summary>
        /// Gets the backup language.
        /// </summary>
        public SupportedLanguages BackupLanguage { get; }

        /// <summary>
        /// Gets the menu description.
        /// </summary>
        public MenuDescription MenuDescription { get; }

        /// <summary>
        /// Gets the menu master data.
        /// </summary>
        public MenuMasterData MenuMasterData { get; }

        /// <summary>
        /// Gets the sales channel id.
        /// </summary>
        public Guid SalesChannelId { get; }

        /// <summary>
        /// Gets the sales area id.
        /// </summary>
        public Guid SalesAreaId { get; }

        /// <summary>
        /// Gets the product line id.
        /// </summary>
        public Guid ProductLineId { get; }

        /// <summary>
        /// Gets the default tax id.
        /// </summary>
        public Guid DefaultTaxId { get; }

        /// <summary>
        /// Represents the default product color.
        /// </summary>
        private FlatColor DefaultProductColor = new()
        {
            BackgroundColor = "255,255,255",
            TextColor = "0,0,0",
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuEngine"/> class.
        /// </summary>
        /// <param name="menu">The menu.</param>
        /// <param name="language">The language.</param>
        /// <param name="salesChannelId">The sales channel id.</param>
        /// <param name="salesAreaId">The sales area id.</param>
        /// <param name="productLineId">The product line id.</param>
        public MenuEngine(Menu menu, SupportedLanguages language, Guid salesChannelId, Guid salesAreaId, Guid productLineId)
        {
            Id = menu.Id;
            Name = menu.Name;
            MenuDescription = menu.Description;
            MenuMasterData = menu.MasterData;
            // A requested language that the menu does not enable falls back to the menu default;
            // this line needs DefaultLanguage to have a value whenever the requested language is
            // not enabled.
            Language = MenuMasterData.EnabledLanguages?.Contains(language) == true ? language : MenuMasterData.DefaultLanguage.Value;
            // Translations missing in the chosen language fall back to this one, and to English
            // when the menu sets no default.
            BackupLanguage = MenuMasterData?.DefaultLanguage ?? SupportedLanguages.English;
            SalesChannelId = salesChannelId;
            SalesAreaId = salesAreaId;
            ProductLineId = productLineId;
            // Guid.Empty stands for no default tax, so lookups by it normally find nothing.
            DefaultTaxId = MenuMasterData?.Tax?.DefaultTaxId ?? Guid.Empty;
        }

        /// <summary>
        /// Generates the flat menu.
        /// </summary>
        /// <returns>The flat menu.</returns>
        public FlatMenu GenerateMenu()
        {
            // Only product groups available for this channel and area are returned, and groups
            // that end up with neither products nor sub groups are dropped. Ordering is by display
            // order, then by name; with no groups left the list is null instead of empty.
            return new FlatMenu
            {
                Id = Id,
                Name = Name,
                SalesChannelId = SalesChannelId,
                SalesAreaId = SalesAreaId,
                ProductLineId = ProductLineId,
                ProductGroups = MenuDescription.Collections.NullAsEnumerable().Where(i => i.CollectionType == CollectionTypes.ProductGroup && i.IsAvailable(MenuDescription, SalesChannelId, SalesAreaId)).Select(i => MapFlatProductGroup(i)).Where(i => i.IsNotNull() && (i.Products.IsNotNullOrEmpty() || i.SubProductGroups.IsNotNullOrEmpty())).OrderBy(i => i.DisplayOrder).ThenBy(i => i.Name).AnyAsListOrNull(),
            };
        }

        /// <summary>
        /// Maps the flat product group.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns>The flat product group.</returns>
        private FlatProductGroup MapFlatProductGroup(Collection collection)
        {
            bool hasSubProductGroups;
            return new FlatProductGroup
            {
                Id = collection.Id,
                Name = collection.Name.GetTranslation(Language, BackupLanguage),
                Description = collection.Description.GetTranslation(Language, BackupLanguage),
                DisplayOrder = collection.GetDisplayOrder(),
                Image = collection.GetComponent<ImageComponent>().NotNullAs(i => new FlatImage()
                {
                    Source = i.ImageSource,
                }),
                GroupColor = collection.GetComponent<ProductColorsComponent>().NotNullAs(i => new FlatColor() { BackgroundColor = i.BackgroundColor, TextColor = i.TextColor }),
                PrintIndividualKitchenReceipt = collection.GetComponent<PrintIndividualKitchenReceiptComponent>()?.Enabled ?? false,
                SubProductGroups = collection.CollectionReferences.NullAsEnumerable().Where(i => i.IsAvailable(MenuDescription, SalesChannelId, SalesAreaId)).Select(i => MenuDescription.GetCollection(i)).Where(i => i.IsNotNull() && i.CollectionType is CollectionTypes.ProductGroup or CollectionTypes.SubProductGroup && i.IsAvailable(MenuDescription, SalesChannelId, SalesAreaId) && i.Items?.Any() == true).Select(i => MapFlatSubProductGroup(collection, i)).Where(i => i.IsNotNull() && i.Products.IsNotNullOrEmpty()).Out(i => i.Any(), out hasSubProductGroups).NullAsEnumerable().OrderBy(i => i.DisplayOrder).ThenBy(i => i.Name).AnyAsListOrNull(),
                Products = collection.Items.NullAsEnumerable().Where(i => i.IsAvailable(MenuDescription, SalesChannelId, SalesAreaId)).SelectIf(i => !hasSubProductGroups && i.Any(), i => MapFlatProduct(collection, i)).NullAsEnumerable().OrderBy(i => i.DisplayOrder).ThenBy(i => i.Name).AnyAsListOrNull(),
                IsDisabled = collection.IsDisabled.NullAsFalse(),
                IsDeleted = collection.IsDeleted.NullAsFalse(),
                TimeBlocks = collection.GetComponent<TimeBlockComponent>().NotNullAs(i => MapFlatTimeBlocks(i.TimeBlockIds)),
            };
        }

        /// <summary>
        /// Maps the flat sub product group.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="subProductGroupCollection">The sub product group collection.</param>
        /// <returns>The flat sub product group.</returns>
        private FlatSubProductGroup MapFlatSubProductGroup(Collection parent, Collection subProductGroupCollection)
        {
            return new FlatSubProductGroup
            {
                Id = subProductGroupCollection.Id,
                Description = subProductGroupCollection.Description.GetTranslation(Language, BackupLanguage),
                Name = subProductGroupCollection.Name.GetTranslation(Language, BackupLanguage),
                DisplayOrder = subProductGroupCollection.GetDisplayOrder(),
                Image = subProductGroupCollection.GetComponent<ImageComponent>().NotNullAs(i => new FlatImage()
                {
                    Source = i.ImageSource,
                }),
                GroupColor = subProductGroupCollection.GetComponent<ProductColorsComponent>().NotNullAs(i => new FlatColor() { BackgroundColor = i.BackgroundColor, TextColor = i.TextColor }),
                PrintIndividualKitchenReceipt = subProductGroupCollection.GetComponent<PrintIndividualKitchenReceiptComponent>()?.Enabled ?? false,
                Products = subProductGroupCollection.Items.NullAsEnumerable().Where(i => i.IsAvailable(MenuDescription, SalesChannelId, SalesAreaId)).Select(i => MapFlatProduct(subProductGroupCollection, i)).Where(i => i.IsNotNull()).NullAsEnumerable().OrderBy(i => i.DisplayOrder).ThenBy(i => i.Name).AnyAsListOrNull(),
                IsDisabled = parent.IsDisabled.NullAsFalse() || subProductGroupCollection.IsDisabled.NullAsFalse(),
                IsDeleted = parent.IsDeleted.NullAsFalse() || subProductGroupCollection.IsDeleted.NullAsFalse(),
                TimeBlocks = subProductGroupCollection.GetComponent<TimeBlockComponent>().NotNullAs(i => MapFlatTimeBlocks(i.TimeBlockIds)),
            };
        }

        /// <summary>
        /// Maps the flat product.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="product">The product.</param>
        /// <returns>The flat product.</returns>
        private FlatProduct MapFlatProduct(Collection parent, Item product)
        {
            var flatProduct = MapFlatItem<FlatProduct>(parent, product);
            // The nearest colour wins: the product's or its ancestors', then the one set on the
            // whole menu description; the white background with black text default applies only
            // when neither exists.
            flatProduct.ProductColor = MenuDescription.GetComponentRecursive<ProductColorsComponent>(product).NotNullAs(i => new FlatColor() { BackgroundColor = i.BackgroundColor, TextColor = i.TextColor }) ?? MenuDescription.GetComponent<ProductColorsComponent>().NotNullAs(i => new FlatColor() { BackgroundColor = i.BackgroundColor, TextColor = i.TextColor }) ?? DefaultProductColor;
            // Choice groups are kept only when both the reference on the product and the
            // referenced collection are available, not deleted and not disabled, and the
            // collection is a choice group. A reference whose collection cannot be found is
            // dropped.
            flatProduct.ChoiceGroups = product.CollectionReferences.NullAsEnumerable().Where(i => i.IsAvailable(MenuDescription, SalesChannelId, SalesAreaId) && i.IsDeleted.NullAsFalse() == false && i.IsDisabled.NullAsFalse() == false).Select(i => new { Collection = MenuDescription.GetCollection(i), CollectionReference = i }).Where(i => i.Collection.IsNotNull() && i.Collection.IsDeleted.NullAsFalse() == false && i.Collection.IsDisabled.NullAsFalse() == false && i.Collection.IsAvailable(MenuDescription, SalesChannelId, SalesAreaId) && i.Collection.CollectionType is CollectionTypes.ChoiceGroup).Select(i => MapChoiceGroup(i.Collection, i.CollectionReference)).NullAsEnumerable().OrderBy(i => i.DisplayOrder).ThenBy(i => i.Name).AnyAsListOrNull();
            flatProduct.WebsiteFeatures = product.GetComponent<WebsiteFeaturesComponent>().NotNullAs(i => i.WebsiteFeatures);
            // Start from every day allowed; each weekdays component found for the product or its
            // ancestors can only narrow this set, never widen it.
            var weekdays = Weekdays.Monday | Weekdays.Tuesday | Weekdays.Wednesday | Weekdays.Thursday | Weekdays.Friday | Weekdays.Saturday | Weekdays.Sunday;
            // Combined with bitwise AND, so a product is offered only on days that every level
            // allows. With no components the full week is kept; a component with Monday|Tuesday
            // and another with Tuesday|Wednesday leave only Tuesday.
            flatProduct.Weekdays = MenuDescription.GetComponentsRecursive<WeekdaysComponent>(product).NullAsEnumerable().Aggregate(weekdays, (currentWeekdays, component) => currentWeekdays & component.Weekdays.Value);
            return flatProduct;
        }

        /// <summary>
        /// Maps the choice group.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="collectionReference">The collection reference.</param>
        /// <returns>The flat choice group.</returns>
        private FlatChoiceGroup MapChoiceGroup(Collection collection, CollectionReference collectionReference)
        {
            return new FlatChoiceGroup
            {
                Id = collection.Id,
                Name = collection.Name.GetTranslation(Language, BackupLanguage),
                Description = collection.Description.GetTranslation(Language, BackupLanguage),
                DisplayOrder = collectionReference.GetDisplayOrder(),
                MaximalCount = collectionReference.GetComponent<ChoiceGroupComponent>()?.MaximalChoiceCount ?? collection.GetComponent<ChoiceGroupComponent>()?.MaximalChoiceCount ?? 0,
                MinimalCount = collectionReference.GetComponent<ChoiceGroupComponent>()?.MinimalChoiceCount ?? collection.GetComponent<ChoiceGroupComponent>()?.MinimalChoiceCount ?? 0,
                Image = collectionReference.GetComponent<ImageComponent>().NotNullAs(i => new FlatImage()
                {
                    Source = i.ImageSource,
                }),
                Choices = collection.Items.NullAsEnumerable().Where(i => i.IsAvailable(MenuDescription, SalesChannelId, SalesAreaId)).Select(i => MapChoiceItem(collection, i)).Where(i => i.IsNotNull()).NullAsEnumerable().OrderBy(i => i.DisplayOrder).ThenBy(i => i.Name).AnyAsListOrNull(),
                IsDisabled = collectionReference.IsDisabled.NullAsFalse(),
                IsDeleted = collectionReference.IsDeleted.NullAsFalse(),
                TimeBlocks = collectionReference.GetComponent<TimeBlockComponent>().NotNullAs(i => MapFlatTimeBlocks(i.TimeBlockIds)),
            };
        }

        /// <summary>
        /// Maps the choice item.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="choice">The choice.</param>
        /// <returns>The flat choice item.</returns>
        private FlatChoiceItem MapChoiceItem(Collection parent, Item choice)
        {
            return MapFlatItem<FlatChoiceItem>(parent, choice);
        }

        /// <summary>
        /// Maps the flat item.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="item">The item.</param>
        /// <returns>The flat item.</returns>
        private T MapFlatItem<T>(Collection parent, Item item) where T : FlatItem, new()
        {
            // The tax is picked in rising priority: the item's own tax, then the menu default,
            // then the sales area's tax, which replaces both when the area defines one.
            var taxId = item.TaxId ?? DefaultTaxId;
            var salesArea = MenuMasterData.SalesArea.SalesAreas.FirstOrDefault(i => i.Id == SalesAreaId);
            if (salesArea.IsNotNull())
            {
                taxId = salesArea.TaxId ?? taxId;
            }

            // The final price and tax come from the item's pricing information for this channel
            // and area, so the tax shown may differ from the taxId chosen above; Price must have a
            // value or this throws.
            var pricingInformation = item.GetPricingInformation(taxId, item.Price.Value, SalesChannelId, SalesAreaId);
            return new T
            {
                Id = item.Id,
                PublicId = item.PublicId,
                Description = item.Description.GetTranslation(Language, BackupLanguage),
                Name = item.Name.GetTranslation(Language, BackupLanguage),
                DisplayOrder = item.GetDisplayOrder(),
                Price = pricingInformation.Price,
                Tax = MapFlatItemTax(pricingInformation.TaxId),
                PrintLabel = MenuDescription.GetComponentsRecursive<PrintLabelComponent>(item).NullAsEnumerable().Any(i => i.PrintLabel.NullAsFalse()),
                SoldOut = MenuDescription.GetComponentsRecursive<SoldOutComponent>(item).NullAsEnumerable().Any(i => i.IsSoldOut.NullAsFalse()),
                Allergens = MenuDescription.GetComponentsRecursive<AllergensComponent>(item).NullAsEnumerable().Select(i => i.Allergens.Value).MergeFlags(),
                Labels = MenuDescription.GetComponentsRecursive<LabelsComponent>(item).NullAsEnumerable().Select(i => i.Labels.Value).MergeFlags(),
                Image = item.GetComponent<ImageComponent>().NotNullAs(i => new FlatImage() { Source = i.ImageSource }),
                QuickProductCode = item.QuickProductCode,
                Deposit = item.GetComponent<DepositComponent>().NotNullAs(i => i.Deposit),
                KitchenReceiptText = item.GetComponent<KitchenReceiptTextComponent>().NotNullAs(i => i.KitchenReceiptText),
                IsDigital = item.GetComponent<DigitalProductComponent>().NotNullAs(i => i.ProductIsDigital),
                IsGiftCard = item.GetComponent<GiftCardProductComponent>().NotNullAs(i => i.ProductIsGiftCard),
                GroupOnReceipt = MenuDescription.GetComponentsRecursive<GroupOnReceiptComponent>(item).NullAsEnumerable().Any(x => x.Enabled),
                PrintIndividualKitchenReceipt = MenuDescription.GetComponentsRecursive<PrintIndividualKitchenReceiptComponent>(item).NullAsEnumerable().Any(x => x.Enabled),
                IsDisabled = (parent is not null && parent.IsDisabled.NullAsFalse()) || item.IsDisabled.NullAsFalse(),
                IsDeleted = (parent is not null && parent.IsDeleted.NullAsFalse()) || item.IsDeleted.NullAsFalse(),
                TimeBlocks = item.GetComponent<TimeBlockComponent>().NotNullAs(i => MapFlatTimeBlocks(i.TimeBlockIds)),
            };
        }

        /// <summary>
        /// Maps the flat item tax.
        /// </summary>
        /// <param name="taxId">The tax id.</param>
        /// <returns>The flat item tax.</returns>
        private FlatItemTax MapFlatItemTax(Guid taxId)
        {
            // An unknown tax id still gives a tax entry with that id, no name and a zero
            // percentage instead of failing.
            var tax = MenuMasterData.Tax.Taxes.FirstOrDefault(i => i.Id == taxId);

            return new()
            {
                Id = taxId,
                Name = tax?.Name.GetTranslation(Language, BackupLanguage),
                Percentage = tax?.Percentage ?? 0,
            };
        }

        /// <summary>
        /// Maps the flat time blocks.
        /// </summary>
        /// <param name="timeBlockIds">The time block ids.</param>
        /// <returns>The flat list of time blocks.</returns>
        private List<FlatTimeBlock> MapFlatTimeBlocks(IEnumerable<Guid> timeBlockIds)
        {
            // Time blocks keep master data order, not the order of the ids; ids with no matching
            // block are skipped.
            return MenuMasterData.TimeBlockData.TimeBlocks.Where(x => timeBlockIds.Contains(x.Id)).Select(x => new FlatTimeBlock
            {
                Id = x.Id,
                Name = x.Name.GetTranslation(Language, BackupLanguage),
                StartTime = x.StartTime,
                EndTime = x.EndTime,
            }).ToList();
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <param name="itemType">The item type.</param>
        /// <param name="publicId">The public id.</param>
        /// <param name="name">The name.</param>
        /// <param name="price">The price.</param>
        /// <returns>The flat item.</returns>
        public FlatItem GetItem(ItemTypes itemType, string publicId, string name, decimal price)
        {
            // Matching on public id ignores case and, for products, looks in product and sub
            // product groups only; for choices, in choice groups only. Deleted or disabled items
            // are not skipped here.
            var item = MenuDescription.Collections.NullAsEnumerable().WhereIf(itemType == ItemTypes.Product, i => i.CollectionType is CollectionTypes.ProductGroup or CollectionTypes.SubProductGroup).WhereIf(itemType == ItemTypes.Choice, i => i.CollectionType == CollectionTypes.ChoiceGroup).SelectMany(i => i.Items.NullAsEnumerable()).FirstOrDefault(i => i.PublicId?.Equals(publicId, StringComparison.InvariantCultureIgnoreCase) == true);
            // An unknown public id still yields an item built from the given name and price with
            // the default tax, so callers always get a result.
            if (item == null)
            {
                item = new Item
                {
                    PublicId = publicId,
                    Name = TranslationableString.For(Language, name),
                    Price = price,
                    TaxId = DefaultTaxId,
                };
            }

            return MapFlatItem<FlatItem>(parent: null, item);
        }

        /// <summary>
        /// Gets the item by the public id.
        /// </summary>
        /// <param name="publicId">The public id.</param>
        /// <returns>The flat item.</returns>
        public FlatItem GetItemByPublicId(string publicId)
        {
            // Unlike GetItem, this match is case-sensitive, searches every collection and skips
            // deleted or disabled items; the first match wins when public ids repeat.
            var item = MenuDescription.Collections.NullAsEnumerable().SelectMany(i => i.Items.NullAsEnumerable()).FirstOrDefault(i => i.PublicId == publicId && i.IsDeleted.NullAsFalse() == false && i.IsDisabled.NullAsFalse() == false);
            if (item.IsNull())
            {
                return null;
            }

            return MapFlatItem<FlatItem>(parent: null, item: item);
        }

        /// <summary>
        /// Gets the item by the name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The flat item.</returns>
        public FlatItem GetItemByName(string name)
        {
            // The given name is wrapped in the current language so it passes through the same
            // translation fallback as the stored names it is compared with.
            var translationName = TranslationableString.For(Language, name);
            // Names are compared exactly in the current language, falling back to the backup
            // language; the first match in collection order wins when names repeat.
            var item = MenuDescription.Collections.NullAsEnumerable().SelectMany(i => i.Items.NullAsEnumerable()).FirstOrDefault(i => i.Name.GetTranslation(Language, BackupLanguage) == translationName.GetTranslation(Language, BackupLanguage) && i.IsDeleted.NullAsFalse() == false && i.IsDisabled.NullAsFalse() == false);
            if (item.IsNull())
            {
                return null;
            }

            return MapFlatItem<FlatItem>(parent: null, item: item);
        }

        /// <summary>
        /// Gets the tax.
        /// </summary>
        /// <param name="taxId">The tax id.</param>
        /// <returns>The tax.</returns>
        public Tax GetTax(Guid taxId)
        {
            return MenuMasterData.Tax.Taxes.FirstOrDefault(i => i.Id == taxId);
        }

        /// <summary>
        /// Gets the product group of the generated menu with the given id.
        /// </summary>
        /// <param name="flatProductGroupId">The flat product group id.</param>
        /// <returns>The flat product group, or null when there is none.</returns>
        public FlatProductGroup GetSelectedFlatProductGroup(Guid flatProductGroupId)
        {
            return GenerateMenu().ProductGroups.NullAsEnumerable().FirstOrDefault(i => i.Id == flatProductGroupId);
        }
    }
}
