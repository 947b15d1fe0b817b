/*
 * Tests for the flat menu that the engine generates from a description built with MenuBuilder.
 * They cover the order and nesting of groups, availability per area, how price and tax are
 * resolved, language fallback, the narrowing of weekdays, colours, and the look-ups of items and
 * taxes. Each test makes its own builder, so no state is shared between tests, and b.Engine builds
 * an engine for a chosen area or language.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Engine;
using static DalleRio.Application.Menu.Tests.MenuBuilder;

namespace DalleRio.Application.Menu.Tests;

public class EngineTests
{
    [Fact]
    public void GenerateMenu_nests_groups_sub_groups_and_choice_groups_in_display_order_then_name()
    {
        var b = new MenuBuilder();
        // Drinks and Desserts share display order 20, so name breaks the tie: Food (10) comes
        // first, then Desserts before Drinks.
        var drinks = b.Group("Drinks", displayOrder: 20);
        Product(drinks, "Water", displayOrder: 2);
        Product(drinks, "Cola", displayOrder: 1);
        Product(b.Group("Desserts", displayOrder: 20), "Cake");
        var food = b.Group("Food", displayOrder: 10);
        var burgers = b.Group("Burgers", CollectionTypes.SubProductGroup);
        food.CollectionReferences = [Reference(burgers)];
        Product(food, "Salad");
        var burger = Product(burgers, "Cheeseburger", 9.5m);
        var sauces = b.Group("Sauces", CollectionTypes.ChoiceGroup);
        sauces.AddComponent(new ChoiceGroupComponent { MinimalChoiceCount = 0, MaximalChoiceCount = 1 });
        Product(sauces, "Mayo");
        Product(sauces, "Ketchup");
        // The second reference points at an id that matches no collection; the test expects it to
        // be skipped, which leaves one choice group.
        burger.CollectionReferences = [Reference(sauces), new CollectionReference { Id = Guid.NewGuid(), CollectionId = Guid.NewGuid() }];

        var menu = b.Engine().GenerateMenu();

        Assert.Equal(["Food", "Desserts", "Drinks"], menu.ProductGroups.Select(i => i.Name));
        // Food's own Products is expected to be null even though Salad was added to it; only the
        // referenced Burgers group appears, under SubProductGroups.
        Assert.Null(menu.ProductGroups[0].Products);
        var flatBurger = Assert.Single(Assert.Single(menu.ProductGroups[0].SubProductGroups).Products);
        // 9.5 is the product's own price; no tax was set, and 9 is the percentage of the builder's
        // default tax.
        Assert.Equal((9.5m, 9m), (flatBurger.Price, flatBurger.Tax.Percentage));
        var flatSauces = Assert.Single(flatBurger.ChoiceGroups);
        Assert.Equal(1, flatSauces.MaximalCount);
        // Mayo and Ketchup have no display order, so name decides and Ketchup comes first.
        Assert.Equal(["Ketchup", "Mayo"], flatSauces.Choices.Select(i => i.Name));
        Assert.Equal(["Cola", "Water"], menu.ProductGroups[2].Products.Select(i => i.Name));
    }

    [Fact]
    public void GenerateMenu_hides_an_excluded_product_in_its_area_and_drops_the_emptied_group()
    {
        var b = new MenuBuilder();
        var soup = Product(b.Group("Soups"), "Soup");
        soup.AddComponent(new ItemAvailabilityComponent { AvailabilityType = ItemAvailabilityTypes.Exclude, SalesChannelId = Channel, SalesAreaId = b.AreaA.Id });

        // In area A the only product is hidden, so its group is empty and ProductGroups is
        // expected to be null rather than an empty list.
        Assert.Null(b.Engine(b.AreaA).GenerateMenu().ProductGroups);
        Assert.Equal("Soup", Assert.Single(Assert.Single(b.Engine(b.AreaB).GenerateMenu().ProductGroups).Products).Name);
        // A fresh description that has been cleaned also yields null ProductGroups.
        var stored = new MenuBuilder();
        stored.Description.Clean();
        Assert.Null(stored.Engine().GenerateMenu().ProductGroups);
    }

    [Fact]
    public void GenerateMenu_takes_price_and_tax_from_a_modifier_for_the_area_and_tax_from_the_sales_area()
    {
        var b = new MenuBuilder();
        var high = b.AddTax("High", 21);
        var zero = b.AddTax("Zero", 0);
        b.AreaB.TaxId = zero.Id;
        var soup = Product(b.Group("Soups"), "Soup", 4m);
        soup.TaxId = high.Id;
        // The modifier applies only in area A, where price 5 and the default tax replace the
        // product's 4 and High. In area B the price 4 stays, but the area's Zero tax replaces the
        // product's High tax.
        soup.AddComponent(new PriceModifierComponent { SalesChannelId = Channel, SalesAreaId = b.AreaA.Id, Price = 5m, TaxId = b.DefaultTax.Id });

        var inA = b.Engine(b.AreaA).GenerateMenu().ProductGroups[0].Products[0];
        var inB = b.Engine(b.AreaB).GenerateMenu().ProductGroups[0].Products[0];

        Assert.Equal((5m, b.DefaultTax.Id), (inA.Price, inA.Tax.Id));
        Assert.Equal((4m, zero.Id), (inB.Price, inB.Tax.Id));
    }

    [Fact]
    public void GenerateMenu_uses_an_enabled_language_and_falls_back_to_the_default_for_another()
    {
        var b = new MenuBuilder();
        var soup = Product(b.Group("Soups"), "Soup");
        // Set returns the translatable string, so calls chain. NL is expected to give Soep, while
        // DE is expected to fall back to Soup despite its translation; the test name ties this to
        // DE not being an enabled language.
        soup.Name.Set(SupportedLanguages.NL, "Soep").Set(SupportedLanguages.DE, "Suppe");

        Assert.Equal("Soep", b.Engine(language: SupportedLanguages.NL).GenerateMenu().ProductGroups[0].Products[0].Name);
        Assert.Equal("Soup", b.Engine(language: SupportedLanguages.DE).GenerateMenu().ProductGroups[0].Products[0].Name);
    }

    [Fact]
    public void GenerateMenu_narrows_weekdays_by_the_product_and_its_group()
    {
        var b = new MenuBuilder();
        var group = b.Group("Lunch");
        group.AddComponent(new WeekdaysComponent { Weekdays = Weekdays.Monday | Weekdays.Tuesday | Weekdays.Wednesday });
        Product(group, "Soup").AddComponent(new WeekdaysComponent { Weekdays = Weekdays.Tuesday | Weekdays.Wednesday | Weekdays.Thursday });

        // Worked case: Mon|Tue|Wed on the group and Tue|Wed|Thu on the product intersect to
        // Tue|Wed.
        Assert.Equal(Weekdays.Tuesday | Weekdays.Wednesday, b.Engine().GenerateMenu().ProductGroups[0].Products[0].Weekdays);
    }

    [Fact]
    public void GenerateMenu_prefers_the_products_own_colour_then_the_menus_then_the_default()
    {
        var b = new MenuBuilder();
        var group = b.Group("Soups");
        Product(group, "Own").AddComponent(new ProductColorsComponent { BackgroundColor = "0,0,255" });
        Product(group, "Plain");
        b.Description.AddComponent(new ProductColorsComponent { BackgroundColor = "255,0,0" });

        var products = b.Engine().GenerateMenu().ProductGroups[0].Products;
        // Own keeps its own blue, and Plain takes the menu's red.
        Assert.Equal(["0,0,255", "255,0,0"], products.Select(i => i.ProductColor.BackgroundColor));

        b.Description.RemoveAllComponents<ProductColorsComponent>();
        // Once the menu colour is removed, Plain falls back to 255,255,255.
        Assert.Equal("255,255,255", b.Engine().GenerateMenu().ProductGroups[0].Products[1].ProductColor.BackgroundColor);
    }

    [Fact]
    public void GetItem_matches_a_public_id_in_any_case_and_builds_an_item_for_an_unknown_one()
    {
        var b = new MenuBuilder();
        Product(b.Group("Soups"), "Soup", 4m, publicId: "abc");
        var engine = b.Engine();

        // A known public id matches regardless of case (ABC finds abc), and the stored name and
        // price win over the passed Other and 1.
        var found = engine.GetItem(ItemTypes.Product, "ABC", "Other", 1m);
        Assert.Equal(("Soup", 4m), (found.Name, found.Price));
        // An unknown id yields a new item built from the passed id, name and price, with the
        // default tax.
        var unknown = engine.GetItem(ItemTypes.Product, "X1", "Bread", 3m);
        Assert.Equal(("X1", "Bread", 3m, b.DefaultTax.Id), (unknown.PublicId, unknown.Name, unknown.Price, unknown.Tax.Id));
    }

    [Fact]
    public void GetItemByPublicId_and_GetItemByName_skip_disabled_items_and_give_null_without_a_match()
    {
        var b = new MenuBuilder();
        var group = b.Group("Soups");
        Product(group, "Soup", publicId: "1");
        // The disabled Stew is found neither by its id nor by its name.
        Product(group, "Stew", publicId: "2").IsDisabled = true;
        var engine = b.Engine();

        Assert.Equal("Soup", engine.GetItemByPublicId("1").Name);
        Assert.Equal("1", engine.GetItemByName("Soup").PublicId);
        Assert.Null(engine.GetItemByPublicId("2"));
        Assert.Null(engine.GetItemByName("Stew"));
        Assert.Null(engine.GetItemByPublicId("3"));
        Assert.Null(engine.GetItemByName("Bread"));
    }

    [Fact]
    public void Tax_look_ups_fall_back_to_the_default_tax_for_an_unknown_id()
    {
        var b = new MenuBuilder();
        var high = b.AddTax("High", 21);
        var engine = b.Engine();

        // Same checks reference identity: the engine returns the master data's own tax object.
        Assert.Same(b.DefaultTax, engine.DefaultTax);
        Assert.Equal((21m, "High"), (engine.GetTaxPercentage(high.Id), engine.GetTaxName(high.Id)));
        // Any unknown id yields the default tax's 9 and Low.
        Assert.Equal((9m, "Low"), (engine.GetTaxPercentage(Guid.NewGuid()), engine.GetTaxName(Guid.NewGuid())));
    }

    [Fact]
    public void GetSelectedFlatProductGroup_finds_a_group_by_id_and_gives_null_for_an_unknown_one()
    {
        var b = new MenuBuilder();
        var soups = b.Group("Soups");
        Product(soups, "Soup");
        // Cast to IMenuClientEngine to reach GetSelectedFlatProductGroup; the cast throws if the
        // engine does not implement that interface.
        var engine = (IMenuClientEngine)b.Engine();

        Assert.Equal("Soups", engine.GetSelectedFlatProductGroup(soups.Id).Name);
        Assert.Null(engine.GetSelectedFlatProductGroup(Guid.NewGuid()));
    }
}
