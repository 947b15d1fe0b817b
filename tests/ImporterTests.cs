/*
 * Tests for the three importers and the public id generator. Each import goes through the factory
 * into the builder's master data and description, so importers add taxes and collections to that
 * shared state, and tests read the results back by collection name. Workbook writes an XSSF sheet
 * under a fixed header row, and JSON strings feed the two integration sources. Some tests preload
 * groups or switch master data flags first, to show how an import treats existing content and
 * optional features.
 */
using System.Globalization;
using System.Text;
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Import;
using NPOI.XSSF.UserModel;

namespace DalleRio.Application.Menu.Tests;

public class ImporterTests
{
    private readonly MenuBuilder _b = new();

    /// <summary>
    /// No test here checks the returned bool; failures are asserted as exceptions instead.
    /// </summary>
    private Task<bool> Import(MenuImportSources source, Stream stream)
        => Services.Get<IMenuImporterFactory>().Get(source).ImportAsync(stream, _b.MasterData, _b.Description);

    /// <summary>
    /// The JSON is encoded as UTF-8 into a MemoryStream that starts at position 0.
    /// </summary>
    private Task<bool> Import(MenuImportSources source, string json) => Import(source, new MemoryStream(Encoding.UTF8.GetBytes(json)));

    /// <summary>
    /// Row 0 is always the six-column header, and the given rows follow from index 1, so each sheet
    /// row number equals its index in the array.
    /// </summary>
    private static MemoryStream Workbook(params string[][] rows)
    {
        var workbook = new XSSFWorkbook();
        var sheet = workbook.CreateSheet();
        string[][] all = [["Group", "Name", "Description", "Choice", "Choice group", "Price"], .. rows];
        for (var row = 0; row < all.Length; row++)
        {
            // An empty row is left out of the sheet, as a spreadsheet leaves a blank row.
            if (all[row].Length == 0)
            {
                continue;
            }

            // Each row is created at its array index, so skipping an empty row leaves a gap in the
            // row numbers instead of shifting the later rows up.
            var sheetRow = sheet.CreateRow(row);
            for (var cell = 0; cell < all[row].Length; cell++)
            {
                sheetRow.CreateCell(cell).SetCellValue(all[row][cell]);
            }
        }

        var stream = new MemoryStream();
        // leaveOpen keeps the MemoryStream open after the workbook is written, so it can be handed
        // to the importer.
        workbook.Write(stream, leaveOpen: true);
        return stream;
    }

    /// <summary>
    /// Single requires exactly one collection with the name, so any test fails if an import creates
    /// a duplicate group.
    /// </summary>
    private Collection Collection(string name) => _b.Description.Collections.Single(i => i.Name[SupportedLanguages.EN] == name);

    [Fact]
    public async Task Excel_import_adds_products_with_price_and_default_tax_and_choices_referenced_once()
    {
        // A product row fills Group and Name; a row with Choice and Choice group attaches to the
        // nearest product above it. 3,50 with a comma and 0.50 with a point are both expected to
        // read as decimals. The repeated White bread row is expected to add neither a second
        // choice nor a second reference.
        await Import(MenuImportSources.Excel, Workbook(
            ["Soups", "Tomato soup", "With basil", "", "", "3,50"],
            ["", "", "", "White bread", "Bread", "0.50"],
            ["", "", "", "White bread", "Bread", "0.50"],
            ["Soups", "Onion soup", "", "", "", "4"]));

        var soups = Collection("Soups");
        Assert.Equal(CollectionTypes.ProductGroup, soups.CollectionType);
        Assert.Equal([("Tomato soup", 3.50m), ("Onion soup", 4m)], soups.Items!.Select(i => (i.Name[SupportedLanguages.EN]!, i.Price!.Value)));
        Assert.All(soups.Items!, i => Assert.Equal(_b.DefaultTax.Id, i.TaxId));
        var bread = Collection("Bread");
        Assert.Equal(CollectionTypes.ChoiceGroup, bread.CollectionType);
        Assert.Equal((string?)"White bread", Assert.Single(bread.Items!).Name[SupportedLanguages.EN]);
        Assert.Equal(bread.Id, Assert.Single(soups.Items![0].CollectionReferences!).CollectionId);
        // Onion soup has no choice rows, so its references stay null rather than an empty list.
        Assert.Null(soups.Items[1].CollectionReferences);
    }

    [Fact]
    public async Task Excel_import_fails_on_a_choice_row_before_any_product_row()
    {
        // There is no product yet for the choice row to attach to, so the import is expected to
        // throw FileLoadException.
        await Assert.ThrowsAsync<FileLoadException>(() => Import(MenuImportSources.Excel, Workbook(["", "", "", "White bread", "Bread", "0.50"])));
    }

    [Fact]
    public async Task Excel_import_skips_an_empty_row_and_fills_stored_groups_that_have_no_items()
    {
        // These groups are stored with no items; the test expects the import to fill the existing
        // Soups and Bread by name.
        _b.Group("Drinks");
        _b.Group("Soups");
        _b.Group("Bread", CollectionTypes.ChoiceGroup);
        _b.Description.Clean();

        // The empty middle row becomes a missing sheet row that the import skips, and the choice
        // row after it still attaches to Tomato soup.
        await Import(MenuImportSources.Excel, Workbook(["Soups", "Tomato soup", "", "", "", "3"], [], ["", "", "", "White bread", "Bread", "0.50"]));

        var soup = Assert.Single(Collection("Soups").Items!);
        // The first imported product is expected to get display order 10.
        Assert.Equal(10, soup.GetDisplayOrder());
        Assert.Equal(Collection("Bread").Id, Assert.Single(soup.CollectionReferences!).CollectionId);
        Assert.Equal((string?)"White bread", Assert.Single(Collection("Bread").Items!).Name[SupportedLanguages.EN]);
    }

    [Fact]
    public async Task RCE_import_builds_groups_sub_groups_choice_groups_taxes_and_public_ids()
    {
        // Submenus nest: Food holds a Burgers submenu, while Drinks holds products directly.
        // Option groups become choice groups with minimum and maximum counts, and numeric ids
        // become public id strings.
        await Import(MenuImportSources.RCEMenuIntegration, """
            { "submenus": [
              { "name": "Food", "submenus": [
                { "name": "Burgers", "products": [
                  { "id": 101, "name": "Cheeseburger", "price": { "amount": 9.5, "vat": 9 },
                    "option_groups": [ { "name": "Sauce", "min_quantity": 1, "max_quantity": 2,
                      "items": [ { "product_id": 201, "name": "Mayo", "amount": 0.5, "vat": 21 } ] } ] } ] } ] },
              { "name": "Drinks", "products": [ { "id": 301, "name": "Beer", "price": { "amount": 4, "vat": 21 } } ] } ] }
            """);

        var food = Collection("Food");
        var burgers = Collection("Burgers");
        Assert.Equal(CollectionTypes.SubProductGroup, burgers.CollectionType);
        Assert.Equal(burgers.Id, Assert.Single(food.CollectionReferences!).CollectionId);
        var burger = Assert.Single(burgers.Items!);
        // The 9 percent vat matches the builder's default tax, so the burger reuses that tax id
        // instead of getting a new tax.
        Assert.Equal(("101", _b.DefaultTax.Id), (burger.PublicId, burger.TaxId));
        var sauce = Collection("Sauce");
        Assert.Equal((1, 2), (sauce.GetComponent<ChoiceGroupComponent>()!.MinimalChoiceCount, sauce.GetComponent<ChoiceGroupComponent>()!.MaximalChoiceCount));
        Assert.Equal("201", Assert.Single(sauce.Items!).PublicId);
        // No tax of 21 percent exists beforehand, and both Mayo and Beer carry 21, yet exactly one
        // such tax is expected to be added and shared.
        var added = Assert.Single(_b.MasterData.Tax.Taxes, i => i.Percentage == 21);
        Assert.Equal(added.Id, Assert.Single(Collection("Drinks").Items!).TaxId);
    }

    [Fact]
    public async Task RCE_import_gives_each_group_its_own_sub_group_of_a_shared_name()
    {
        // Both groups contain a submenu named Specials; each group is expected to get its own
        // collection, so Soup and Steak do not end up together.
        await Import(MenuImportSources.RCEMenuIntegration, """
            { "submenus": [
              { "name": "Lunch", "submenus": [ { "name": "Specials", "products": [ { "id": 1, "name": "Soup", "price": { "amount": 4, "vat": 9 } } ] } ] },
              { "name": "Dinner", "submenus": [ { "name": "Specials", "products": [ { "id": 2, "name": "Steak", "price": { "amount": 20, "vat": 9 } } ] } ] } ] }
            """);

        // Follows the group's single reference to its sub group, because looking up Specials by
        // name would match two collections.
        Collection SubGroupOf(string name) => _b.Description.GetReferencedCollections(Collection(name).CollectionReferences!).Single();
        Assert.Equal((string?)"Soup", Assert.Single(SubGroupOf("Lunch").Items!).Name[SupportedLanguages.EN]);
        Assert.Equal((string?)"Steak", Assert.Single(SubGroupOf("Dinner").Items!).Name[SupportedLanguages.EN]);
    }

    [Fact]
    public async Task RCE_import_wraps_a_broken_product_in_its_error()
    {
        // The product has no price; the failure is expected to come out as an Exception with a
        // fixed message and the cause as its InnerException.
        var error = await Assert.ThrowsAsync<Exception>(() => Import(MenuImportSources.RCEMenuIntegration, """{ "submenus": [ { "name": "Food", "products": [ { "id": 1, "name": "Soup" } ] } ] }"""));

        Assert.Equal("Error while importing RCE Menu.", error.Message);
        Assert.NotNull(error.InnerException);
    }

    /// <summary>
    /// Shared recipe fields: egg and milk_dairy are CONTAINS, gluten is only MAY_CONTAIN_TRACES,
    /// and the rest are DOES_NOT_CONTAIN; there is one label, and names in English and Dutch.
    /// </summary>
    private const string AllergensLabelsAndTranslations = """
        "recipe_allergens": { "celery": "DOES_NOT_CONTAIN", "egg": "CONTAINS", "fish": "DOES_NOT_CONTAIN", "gluten": "MAY_CONTAIN_TRACES",
          "lupine": "DOES_NOT_CONTAIN", "milk_dairy": "CONTAINS", "mollusc": "DOES_NOT_CONTAIN", "mustard": "DOES_NOT_CONTAIN",
          "nut": "DOES_NOT_CONTAIN", "peanut": "DOES_NOT_CONTAIN", "sesame": "DOES_NOT_CONTAIN", "soy": "DOES_NOT_CONTAIN", "sulfites": "DOES_NOT_CONTAIN" },
        "recipe_labels": { "vegetarian": true },
        "name_translations": { "en": "Pancake", "nl": "Pannenkoek" }
        """;

    [Fact]
    public async Task Apicbase_import_groups_courses_by_category_and_sub_category_or_by_course_name()
    {
        // In Mains each recipe has a category and a sub_type, so Dish is expected to reference
        // Grill and Italian. In Starters no recipe has a sub_type; the course name Starters is
        // expected to become the group, referencing collections named by recipe_class, Warm and
        // Cold, even though Salad has a category.
        await Import(MenuImportSources.ApicbaseMenuIntegration, """
            { "courses": [
              { "name": "Mains", "index": 1, "recipes": [
                { "id": "r1", "name": "Burger", "category": "Dish", "sub_type": "Grill", "current_sell_price": { "pricing": 9.5 } },
                { "id": "r2", "name": "Pasta", "category": "Dish", "sub_type": "Italian", "tax": "21" } ] },
              { "name": "Starters", "index": 2, "recipes": [
                { "id": "r3", "name": "Soup", "recipe_class": "Warm" },
                { "id": "r4", "name": "Salad", "category": "Cold dish", "recipe_class": "Cold" } ] } ] }
            """);

        var dish = Collection("Dish");
        Assert.Equal([Collection("Grill").Id, Collection("Italian").Id], dish.CollectionReferences!.Select(i => i.CollectionId!.Value));
        var burger = Assert.Single(Collection("Grill").Items!);
        // Burger has no tax field and takes the default tax; its price comes from
        // current_sell_price.pricing.
        Assert.Equal(("r1", 9.5m, _b.DefaultTax.Id), (burger.PublicId, burger.Price!.Value, burger.TaxId!.Value));
        Assert.Equal(21, _b.MasterData.Tax.Taxes.Single(i => i.Id == Collection("Italian").Items![0].TaxId).Percentage);
        var starters = Collection("Starters");
        Assert.Equal(CollectionTypes.ProductGroup, starters.CollectionType);
        Assert.Equal([Collection("Warm").Id, Collection("Cold").Id], starters.CollectionReferences!.Select(i => i.CollectionId!.Value));
    }

    [Fact]
    public async Task Apicbase_import_adds_allergens_labels_and_translations_only_when_enabled()
    {
        var json = $$"""{ "courses": [ { "name": "Sweet", "recipes": [ { "id": "r1", "name": "Pancake", "category": "Desserts", {{AllergensLabelsAndTranslations}} } ] } ] }""";
        await Import(MenuImportSources.ApicbaseMenuIntegration, json);
        var plain = Collection("Desserts").Items![0];
        // With the master data flags off, no allergen or label component is added and only one
        // name translation is kept.
        Assert.Null(plain.Components?.Find(i => i is AllergensComponent or LabelsComponent));
        Assert.Single(plain.Name.Translations);

        // All three flags are switched on, and the collections are cleared so that the new
        // import's Desserts group is the only one again.
        _b.MasterData.EnableAllergens = _b.MasterData.EnableLabels = _b.MasterData.EnableMultiLanguage = true;
        _b.Description.Collections.Clear();
        await Import(MenuImportSources.ApicbaseMenuIntegration, json);

        var pancake = Collection("Desserts").Items![0];
        // Only CONTAINS counts: egg and milk_dairy merge to Egg | Milk, and gluten's
        // MAY_CONTAIN_TRACES is left out.
        Assert.Equal(Allergens.Egg | Allergens.Milk, pancake.GetComponent<AllergensComponent>()!.Allergens);
        Assert.Equal(Labels.Vegetarian, pancake.GetComponent<LabelsComponent>()!.Labels);
        Assert.Equal(("Pancake", "Pannenkoek"), (pancake.Name[SupportedLanguages.EN], pancake.Name[SupportedLanguages.NL]));
    }

    [Fact]
    public async Task Apicbase_import_reads_a_tax_with_a_decimal_point_whatever_the_culture()
    {
        // The culture is switched to nl-NL, which uses a comma as its decimal separator, and
        // finally restores the old culture even if the import throws.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("nl-NL");
        try
        {
            await Import(MenuImportSources.ApicbaseMenuIntegration, """{ "courses": [ { "name": "Mains", "recipes": [ { "id": "r1", "name": "Pasta", "category": "Dish", "tax": "5.5" } ] } ] }""");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        // Expected to be 5.5, even though nl-NL uses a comma as its decimal separator.
        Assert.Equal(5.5m, _b.MasterData.Tax.Taxes.Single(i => i.Id == Collection("Dish").Items![0].TaxId).Percentage);
    }

    [Fact]
    public async Task Apicbase_import_fails_on_an_empty_course_list()
    {
        // An empty course list throws with a fixed message rather than importing nothing.
        var error = await Assert.ThrowsAsync<Exception>(() => Import(MenuImportSources.ApicbaseMenuIntegration, """{ "courses": [] }"""));
        Assert.Equal("Apicbase courses not found.", error.Message);
    }

    [Fact]
    public void PublicIdGenerator_counts_up_to_the_first_unused_number_or_draws_unused_random_ids()
    {
        var generator = Services.Get<IPublicIdGenerator>();
        // Every generated id starts with the prefix P and ends with the suffix x.
        PublicIdGeneratorOptions Options(PublicIdGeneratorTypes type) => new() { Prefix = "P", Suffix = "x", PublicIdGeneratorType = type };

        // Incremental: P1x is taken and P2x is free, so counting stops at 2 even though P3x also
        // exists.
        Assert.Equal("P2x", generator.Generate(Options(PublicIdGeneratorTypes.Incremental), ["P1x", "P3x"]));
        // RandomAlphaNumeric yields six characters drawn from lowercase letters and digits.
        Assert.Matches("^P[a-z0-9]{6}x$", generator.Generate(Options(PublicIdGeneratorTypes.RandomAlphaNumeric), []));
        // Every six-digit id from 001000 up is taken, so only 000000 to 000999 are left.
        var taken = Enumerable.Range(1000, 999000).Select(i => $"P{i:D6}x").ToHashSet();
        // Range(1000, 999000) ends at 999999, the largest six-digit number, so the taken set holds
        // 999000 ids.
        Assert.Matches("^P000[0-9]{3}x$", generator.Generate(Options(PublicIdGeneratorTypes.RandomNumeric), taken));
    }
}
