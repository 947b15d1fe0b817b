/*
 * Tests for the menu diff engine. A fixed current description holds three soups and a bread choice
 * group that only Stew references. Each test changes a clone of it and diffs current against
 * target. The Diff helper applies changes to the clone only, so the fixture itself changes only
 * where a test edits _b.Description directly. Assertions read products back from the diff by name.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Differ;
using static DalleRio.Application.Menu.Tests.MenuBuilder;

namespace DalleRio.Application.Menu.Tests;

public class DiffTests
{
    private readonly MenuBuilder _b = new();
    private readonly Collection _soups;
    private readonly Collection _bread;

    /// <summary>
    /// Every item gets the default tax id, so current and target start with the same tax on every
    /// item.
    /// </summary>
    public DiffTests()
    {
        _soups = _b.Group("Soups");
        Product(_soups, "Soup", 4m);
        var stew = Product(_soups, "Stew", 5m);
        Product(_soups, "Gone", 3m);
        _bread = _b.Group("Bread", CollectionTypes.ChoiceGroup);
        Product(_bread, "White", 0.5m);
        stew.CollectionReferences = [Reference(_bread)];
        foreach (var item in _b.Description.Collections.SelectMany(i => i.Items!))
        {
            item.TaxId = _b.DefaultTax.Id;
        }
    }

    /// <summary>
    /// Both sides share the same master data, so only changes made to the description can differ
    /// between current and target.
    /// </summary>
    private MenuDiff Diff(Action<MenuDescription> change)
    {
        var target = _b.Description.Clone();
        change(target);
        var context = new MenuDiffContext
        {
            Current = new MenuDiffContextMenu { Description = _b.Description, MasterData = _b.MasterData },
            Target = new MenuDiffContextMenu { Description = target, MasterData = _b.MasterData }
        };

        return Services.Get<IMenuDiffEngine>().GenerateMenuDiff(context, SupportedLanguages.EN, Channel);
    }

    /// <summary>
    /// Single throws when a name is missing or appears twice, so product names must be unique
    /// across all groups.
    /// </summary>
    private static Item Find(MenuDescription menu, string name) => menu.Collections.SelectMany(i => i.Items.NullAsEnumerable()).Single(i => i.Name[SupportedLanguages.EN] == name);

    /// <summary>
    /// Expects exactly one product group in the diff; the bread choice group shows up only under
    /// Stew's ChoiceGroups.
    /// </summary>
    private static MenuDiffProduct Find(MenuDiff diff, string name) => diff.Productgroups.Single().Products.Single(i => i.Name == name);

    [Fact]
    public void GenerateMenuDiff_reports_renamed_repriced_added_and_deleted_products()
    {
        // With the soups group excluded in area B, the test expects the rename of Soup to count in
        // area A but not in B, while Stew's new price still counts in B.
        _soups.AddComponent(new ItemAvailabilityComponent { AvailabilityType = ItemAvailabilityTypes.Exclude, SalesChannelId = Channel, SalesAreaId = _b.AreaB.Id });

        var diff = Diff(target =>
        {
            Find(target, "Soup").Name = Text("Tomato soup");
            Find(target, "Stew").Price = 6m;
            target.Collections[0].Items!.Remove(Find(target, "Gone"));
            Product(target.Collections[0], "New", 1m).TaxId = _b.DefaultTax.Id;
            target.Collections[1].Name = Text("Breads");
        });

        var soup = Find(diff, "Tomato soup");
        Assert.Equal(MenuDiffState.Modified, soup.State);
        Assert.True(soup.HasChanges(_b.AreaA.Id));
        Assert.False(soup.HasChanges(_b.AreaB.Id));
        var stew = Find(diff, "Stew");
        // A price change alone leaves the product state Unchanged; the new price and its Modified
        // state sit on each entry of Prices instead.
        Assert.Equal(MenuDiffState.Unchanged, stew.State);
        Assert.All(stew.Prices, i => Assert.Equal((MenuDiffState.Modified, 6m), (i.State, i.Price)));
        Assert.True(stew.HasChanges(_b.AreaB.Id));
        var bread = Assert.Single(stew.ChoiceGroups);
        Assert.Equal((MenuDiffState.Modified, "Breads"), (bread.State, bread.Name));
        Assert.Equal(MenuDiffState.Deleted, Find(diff, "Gone").State);
        Assert.Equal(MenuDiffState.Added, Find(diff, "New").State);
    }

    [Fact]
    public void GenerateMenuDiff_reports_disabling_as_Disabled_and_enabling_as_Added()
    {
        // Soup starts disabled in the current menu, so enabling it in the target is expected to
        // show as Added, not as Modified.
        Find(_b.Description, "Soup").IsDisabled = true;

        var diff = Diff(target =>
        {
            Find(target, "Soup").IsDisabled = false;
            Find(target, "Stew").IsDisabled = true;
            target.Collections[1].IsDisabled = true;
            Find(target, "White").IsDisabled = true;
        });

        Assert.Equal(MenuDiffState.Added, Find(diff, "Soup").State);
        var stew = Find(diff, "Stew");
        Assert.Equal(MenuDiffState.Disabled, stew.State);
        // Disabling the choice group and disabling its choice are each reported as Disabled below
        // Stew.
        Assert.Equal(MenuDiffState.Disabled, stew.ChoiceGroups[0].State);
        Assert.Equal(MenuDiffState.Disabled, stew.ChoiceGroups[0].Choices[0].State);
    }

    [Fact]
    public void GenerateMenuDiff_of_identical_menus_has_no_changes()
    {
        // Checked for both areas in one call.
        Assert.False(Diff(_ => { }).HasChanges(_b.AreaA.Id, _b.AreaB.Id));
    }
}
