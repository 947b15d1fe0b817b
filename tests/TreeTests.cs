/*
 * The constructor builds a tree. Food (order 1, stations k1 and k2, time block t1) references
 * Burgers (order 2, stations k2 and k3). Burgers holds Cheeseburger (order 3, time blocks t1 and
 * t2), which references the Sauces choice group. The description itself has order 0. The tests
 * look up parents through items and references, gather components from an item upwards, remove
 * components of one type everywhere, match filters by channel and area, and upsert a single
 * component.
 */
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;
using static DalleRio.Application.Menu.Tests.MenuBuilder;

namespace DalleRio.Application.Menu.Tests;

public class TreeTests
{
    private readonly MenuBuilder _b = new();
    private readonly Collection _food;
    private readonly Collection _burgers;
    private readonly Collection _sauces;
    private readonly CollectionReference _toBurgers;
    private readonly CollectionReference _toSauces;
    private readonly Item _burger;
    /// <summary>
    /// Ids are kept as tuples so that the constructor and the tests deconstruct the same values.
    /// </summary>
    private readonly (Guid, Guid, Guid) _stations = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
    private readonly (Guid, Guid) _timeBlocks = (Guid.NewGuid(), Guid.NewGuid());

    public TreeTests()
    {
        var (k1, k2, k3) = _stations;
        var (t1, t2) = _timeBlocks;
        _food = _b.Group("Food", displayOrder: 1);
        _food.AddComponent(new KitchenStationsComponent { KitchenStationIds = [k1, k2] });
        _food.AddComponent(new TimeBlockComponent { TimeBlockIds = [t1] });
        _burgers = _b.Group("Burgers", CollectionTypes.SubProductGroup, displayOrder: 2);
        _burgers.AddComponent(new KitchenStationsComponent { KitchenStationIds = [k2, k3] });
        // The assignment inside the collection expression also keeps the reference in a field for
        // later asserts.
        _food.CollectionReferences = [_toBurgers = Reference(_burgers)];
        _burger = Product(_burgers, "Cheeseburger", displayOrder: 3);
        _burger.AddComponent(new TimeBlockComponent { TimeBlockIds = [t1, t2] });
        _sauces = _b.Group("Sauces", CollectionTypes.ChoiceGroup);
        _burger.CollectionReferences = [_toSauces = Reference(_sauces)];
        _b.Description.AddComponent(new DisplayOrderComponent { DisplayOrder = 0 });
    }

    [Fact]
    public void Parents_of_items_references_and_sub_product_groups()
    {
        var menu = _b.Description;

        Assert.Same(_burgers, menu.GetParent(_burger));
        Assert.Same(_food, menu.GetParent(_toBurgers));
        Assert.Same(_burger, menu.GetParent(_toSauces));
        // A sub product group's parent is the collection that references it, not the reference
        // itself.
        Assert.Same(_food, menu.GetParent(_burgers));
        Assert.Null(menu.GetParent(_food));
        // Skips the item that owns the reference and returns the nearest collection above it.
        Assert.Same(_burgers, menu.GetParentOfType<Collection>(_toSauces));
        Assert.Same(_toSauces, menu.GetObjectById(_toSauces.Id));
        // Results follow the order of the references, and a reference to an unknown id is left
        // out.
        Assert.Equal([_burgers, _sauces], menu.GetReferencedCollections([_toBurgers, _toSauces, new CollectionReference { CollectionId = Guid.NewGuid() }]));
    }

    [Fact]
    public void Components_are_gathered_upwards_nearest_first()
    {
        var menu = _b.Description;
        var (k1, k2, k3) = _stations;
        var (t1, t2) = _timeBlocks;

        // Nearest first: the item's 3, then Burgers' 2, then Food's 1. The description's own 0 is
        // not included.
        Assert.Equal([3, 2, 1], menu.GetComponentsRecursive<DisplayOrderComponent>(_burger).Select(i => i.DisplayOrder!.Value));
        Assert.Equal(3, menu.GetComponentRecursive<DisplayOrderComponent>(_burger)!.DisplayOrder);
        // Only collections above the item count here, so the item's own 3 is left out.
        Assert.Equal([(_burgers, 2), (_food, 1)], menu.GetInheritedComponents<DisplayOrderComponent>(_burger).Select(i => (i.Collection, i.Component.DisplayOrder!.Value)));
        // Burgers' k2 and k3 come first, then Food adds only k1, because k2 is already listed.
        Assert.Equal([k2, k3, k1], menu.GetKitchenStationsRecursive(_burger));
        // The item's own t1 and t2; Food's t1 does not appear a second time.
        Assert.Equal([t1, t2], menu.GetTimeBlocksRecursive(_burger));
    }

    [Fact]
    public void RemoveAllComponentsOfType_clears_the_menu_collections_items_and_references()
    {
        // Components are also put on references, so the removal has to reach them.
        _toSauces.AddComponent(new DisplayOrderComponent { DisplayOrder = 4 });
        _toBurgers.AddComponent(new DisplayOrderComponent { DisplayOrder = 5 });

        _b.Description.RemoveAllComponentsOfType<DisplayOrderComponent>();

        Assert.Empty(_b.Description.GetAllIdentifiablesWith((_, i) => i.HasComponent<DisplayOrderComponent>()));
        Assert.False(_b.Description.HasComponent<DisplayOrderComponent>());
        // Components of other types are untouched.
        Assert.NotNull(_food.GetComponent<KitchenStationsComponent>());
        // A cleaned empty description has null Collections, and removal has to cope with that.
        var stored = new MenuDescription().Clean();
        stored.RemoveAllComponentsOfType<DisplayOrderComponent>();
        Assert.Null(stored.Collections);
    }

    [Fact]
    public void Match_needs_channel_and_area_or_either_by_filter_type()
    {
        var (channel, area, other) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        var both = new FilterableComponent { SalesChannelId = channel, SalesAreaId = area };
        var either = new FilterableComponent { SalesChannelId = channel, SalesAreaId = area, FilterType = FilterTypes.EitherMustMatch };

        // With the default filter type, both channel and area must match.
        Assert.Equal([true, false, false], new[] { both.Match(channel, area), both.Match(channel, other), both.Match(other, area) });
        Assert.Equal([true, true, false], new[] { either.Match(channel, other), either.Match(other, area), either.Match(other, other) });
        // A component without an area does not match under the default rule, even when the channel
        // matches.
        Assert.False(new FilterableComponent { SalesChannelId = channel }.Match(channel, null));
    }

    [Fact]
    public void UpsertOrRemoveComponent_adds_updates_and_removes()
    {
        var item = new Item();

        // The first call adds a component, because none exists, and sets it to 5.
        item.UpsertOrRemoveComponent<DisplayOrderComponent>(i => i.DisplayOrder = 5, i => i.DisplayOrder == 0);
        var added = item.GetComponent<DisplayOrderComponent>()!;
        // The second call updates the same instance in place instead of adding another.
        item.UpsertOrRemoveComponent<DisplayOrderComponent>(i => i.DisplayOrder = 6, i => i.DisplayOrder == 0);

        Assert.Same(added, Assert.Single(item.Components!));
        Assert.Equal(6, added.DisplayOrder);
        item.UpsertOrRemoveComponent<DisplayOrderComponent>(i => i.DisplayOrder = 0, i => i.DisplayOrder == 0);
        // Setting 0 makes the remove predicate true, so the component is removed and an empty list
        // (not null) remains.
        Assert.Empty(item.Components!);
    }
}
