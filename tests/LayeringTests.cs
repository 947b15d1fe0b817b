/*
 * Tests how a branch menu is layered over a base menu. Demerge reduces a branch to what differs
 * from a base clone, and Merge applies that difference back onto a base. The constructor builds
 * the shared base, which has a Soups group with two items, a Bread choice group and a Lunch time
 * block. Each test clones the builder's description or master data, so the builder's own objects
 * stay as the base. The last test marks entries as coming from a base menu and checks that
 * CleanBeforePersisting removes the marks.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Serializers;
using static DalleRio.Application.Menu.Tests.MenuBuilder;

namespace DalleRio.Application.Menu.Tests;

public class LayeringTests
{
    /// <summary>
    /// xUnit creates a new instance of the test class for each test, so every test starts from a
    /// fresh builder.
    /// </summary>
    private readonly MenuBuilder _b = new();
    /// <summary>
    /// Kept so that a test can add components to the base group before it clones the branch.
    /// </summary>
    private readonly Collection _soups;

    public LayeringTests()
    {
        _soups = _b.Group("Soups", displayOrder: 1);
        Product(_soups, "Soup", 4m);
        // Bread becomes a second top-level collection (index 1) that Stew references, so Soups
        // stays at Collections[0].
        Product(_soups, "Stew", 5m).CollectionReferences = [Reference(_b.Group("Bread", CollectionTypes.ChoiceGroup))];
        // The block has the same NL text as EN, so both translations exist when a test later
        // changes only the NL one.
        _b.MasterData.TimeBlockData.TimeBlocks.Add(new TimeBlock
        {
            Id = Guid.NewGuid(),
            Name = Text("Lunch").Set(SupportedLanguages.NL, "Lunch"),
            StartTime = TimeSpan.FromHours(11),
            EndTime = TimeSpan.FromHours(14)
        });
    }

    [Fact]
    public void Demerge_keeps_what_the_branch_changes_and_Merge_onto_the_base_gives_the_branch_back()
    {
        var branch = _b.Description.Clone();
        branch.Collections[0].Items![0].Price = 4.5m;
        branch.Collections[0].Items![1].Name.Set(SupportedLanguages.NL, "Stoofpot");
        Product(branch.Collections[0], "New", 1m);
        // The expected JSON comes from a clone, so serializing cannot alter the branch that is
        // demerged next.
        var expected = MenuJsonSerializer.SerializeMenuDescription(branch.Clone());

        var demerged = branch.Demerge(_b.Description.Clone())!;

        // Only Soups remains, because the unchanged Bread group is dropped from the difference.
        var items = Assert.Single(demerged.Collections).Items!;
        // Soup keeps its new 4.5, Stew's unchanged price becomes null and the added item keeps its
        // full price of 1.
        Assert.Equal([4.5m, null, 1m], items.Select(i => i.Price));
        // Soup's name is unchanged, so the difference carries no name at all.
        Assert.Null(items[0].Name);
        // Only the changed NL translation is kept and Stew's unchanged EN text is left out.
        Assert.Equal(["Stoofpot"], items[1].Name.Translations.Values);
        var merged = _b.Description.Clone();
        merged.Merge(demerged);
        // Merging the difference onto a fresh base has to give back exactly the branch's JSON.
        Assert.Equal(expected, MenuJsonSerializer.SerializeMenuDescription(merged));
        Assert.Null(_b.Description.Clone().Demerge(_b.Description.Clone()));
    }

    [Fact]
    public void Master_data_demerge_and_merge_keep_a_changed_time_block_and_its_other_translations()
    {
        Assert.Null(_b.MasterData.Clone().Demerge(_b.MasterData.Clone()));

        var branch = _b.MasterData.Clone();
        var block = branch.TimeBlockData.TimeBlocks[0];
        block.EndTime = TimeSpan.FromHours(15);
        block.Name.Set(SupportedLanguages.NL, "Middag");
        // Changes a nested option as well, so the test covers more than time blocks.
        branch.PublicIdGeneratorOptions.AutoGenerate = false;

        var demerged = branch.Demerge(_b.MasterData.Clone());

        var demergedBlock = Assert.Single(demerged.TimeBlockData.TimeBlocks);
        // The unchanged StartTime becomes null in the difference and the changed EndTime is kept.
        Assert.Equal((null, TimeSpan.FromHours(15)), (demergedBlock.StartTime, demergedBlock.EndTime));
        Assert.Equal(["Middag"], demergedBlock.Name.Translations.Values);
        var merged = _b.MasterData.Clone();
        merged.Merge(demerged);
        var mergedBlock = merged.TimeBlockData.TimeBlocks[0];
        // After merging, the base's StartTime of 11 survives next to the branch's new end of 15.
        Assert.Equal((TimeSpan.FromHours(11), TimeSpan.FromHours(15)), (mergedBlock.StartTime, mergedBlock.EndTime));
        // The EN "Lunch" comes from the base and the NL text comes from the difference.
        Assert.Equal(("Lunch", "Middag"), (mergedBlock.Name[SupportedLanguages.EN], mergedBlock.Name[SupportedLanguages.NL]));
        Assert.False(merged.PublicIdGeneratorOptions.AutoGenerate);
    }

    [Fact]
    public void Kitchen_station_ids_and_metadata_layer_by_their_own_rules()
    {
        var (first, second, third) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        var metadata = new MetadataComponent { Metadata = new() { ["a"] = "1", ["b"] = "2" } };
        // Both components are set on the base group before the branch is cloned, so base and
        // branch both start with them.
        _soups.Components = [new KitchenStationsComponent { KitchenStationIds = [first, second] }, metadata];
        var branch = _b.Description.Clone();
        branch.Collections[0].GetComponent<KitchenStationsComponent>()!.KitchenStationIds = [first, third];
        branch.Collections[0].GetComponent<MetadataComponent>()!.Metadata = new() { ["a"] = "1", ["b"] = "3", ["c"] = "4" };

        // The ids of the demerged collection are compared with the base list [first, second].
        var demerged = branch.Demerge(_b.Description.Clone())!.Collections[0];

        // Only ids that are new in the branch are kept. Dropping second leaves no trace in the
        // difference.
        Assert.Equal([third], demerged.GetComponent<KitchenStationsComponent>()!.KitchenStationIds!);
        // Metadata keeps the changed value for b and the added key c, and drops a because it is
        // unchanged.
        Assert.Equal(new Dictionary<string, string> { ["b"] = "3", ["c"] = "4" }, demerged.GetComponent<MetadataComponent>()!.Metadata);
        var merged = _b.Description.Clone();
        merged.Merge(branch.Demerge(_b.Description.Clone()));
        // Merging only adds ids: base [first, second] plus [third] gives [first, second, third],
        // so second is not removed.
        Assert.Equal([first, second, third], merged.Collections[0].GetComponent<KitchenStationsComponent>()!.KitchenStationIds!);
        // The merge overwrites b, adds c and keeps a from the base.
        Assert.Equal(new Dictionary<string, string> { ["a"] = "1", ["b"] = "3", ["c"] = "4" }, merged.Collections[0].GetComponent<MetadataComponent>()!.Metadata);
    }

    [Fact]
    public void Base_menu_marks_reach_every_entry_and_CleanBeforePersisting_removes_them()
    {
        var baseId = Guid.NewGuid();
        // The predicate accepts everything, so this collects every identifiable in the
        // description.
        var entries = _b.Description.GetAllIdentifiablesWith((_, _) => true).ToList();
        var masterEntries = new Componentable[] { _b.DefaultTax, _b.AreaA, _b.AreaB };

        _b.Description.AddBaseMenuInformation(baseId);
        _b.MasterData.AddBaseMenuInformation(baseId);

        // Five entries: the Soups and Bread collections, the Soup and Stew items, and Stew's
        // reference to Bread.
        Assert.Equal(5, entries.Count);
        Assert.All(entries, i => Assert.Equal((true, baseId), (i.IsInheritedFromBaseMenu(), i.GetBaseMenuId())));
        // The tax container itself is marked, not only the taxes inside it.
        Assert.True(_b.MasterData.Tax.IsInheritedFromBaseMenu());
        Assert.All(masterEntries, i => Assert.True(i.IsInheritedFromBaseMenu()));
        _b.Description.CleanBeforePersisting();
        _b.MasterData.CleanBeforePersisting();
        Assert.All(entries, i => Assert.False(i.IsInheritedFromBaseMenu()));
        Assert.All(masterEntries, i => Assert.False(i.IsInheritedFromBaseMenu()));
        Assert.False(_b.MasterData.Tax.IsInheritedFromBaseMenu());
        // After cleaning, the master data object itself is also expected to carry no mark.
        Assert.False(_b.MasterData.IsInheritedFromBaseMenu());
    }
}
