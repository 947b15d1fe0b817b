/*
 * Round-trips a description and master data through MenuJsonSerializer and checks that each
 * component comes back as its own concrete type with its values, in order. The other tests show
 * that SerializeMasterData tidies the objects it is given, that Clean turns blank translations and
 * empty lists into null, and that Clone makes a copy whose item changes do not reach the original.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Serializers;
using static DalleRio.Application.Menu.Tests.MenuBuilder;

namespace DalleRio.Application.Menu.Tests;

public class SerializerTests
{
    [Fact]
    public void Menu_and_master_data_come_back_from_JSON_with_their_component_types_and_values()
    {
        var b = new MenuBuilder();
        var soup = Product(b.Group("Soups", displayOrder: 3), "Soup");
        var station = Guid.NewGuid();
        soup.AddComponent(new PriceModifierComponent { SalesChannelId = Channel, SalesAreaId = b.AreaA.Id, Price = 5m, FilterType = FilterTypes.EitherMustMatch });
        soup.AddComponent(new ItemAvailabilityComponent { AvailabilityType = ItemAvailabilityTypes.Exclude, SalesAreaId = b.AreaB.Id });
        soup.AddComponent(new KitchenStationsComponent { KitchenStationIds = [station] });
        var metadata = new MetadataComponent();
        // The metadata value is stored by key and read back later with Get<DateOnly>.
        metadata.Set("since", new DateOnly(2026, 1, 2));
        soup.AddComponent(metadata);
        // The component is placed on the tax container to check that components survive on
        // master-data sections too.
        b.MasterData.Tax.AddComponent(new DisplayOrderComponent { DisplayOrder = 7 });

        var description = MenuJsonSerializer.DeserializeMenuDescription(MenuJsonSerializer.SerializeMenuDescription(b.Description))!;
        var masterData = MenuJsonSerializer.DeserializeMasterData(MenuJsonSerializer.SerializeMasterData(b.MasterData))!;

        Assert.Equal(3, description.Collections[0].GetComponent<DisplayOrderComponent>()!.DisplayOrder);
        var components = description.Collections[0].Items![0].Components!;
        // IsType needs the exact runtime type, so a component deserialized as its base type fails
        // here.
        var modifier = Assert.IsType<PriceModifierComponent>(components[0]);
        Assert.Equal((5m, b.AreaA.Id, FilterTypes.EitherMustMatch), (modifier.Price, modifier.SalesAreaId!.Value, modifier.FilterType!.Value));
        Assert.Equal(ItemAvailabilityTypes.Exclude, Assert.IsType<ItemAvailabilityComponent>(components[1]).AvailabilityType);
        Assert.Equal([station], Assert.IsType<KitchenStationsComponent>(components[2]).KitchenStationIds!);
        Assert.Equal(new DateOnly(2026, 1, 2), Assert.IsType<MetadataComponent>(components[3]).Get<DateOnly>("since"));
        Assert.Equal(7, masterData.Tax.GetComponent<DisplayOrderComponent>()!.DisplayOrder);
        Assert.Equal((string?)"Low", masterData.Tax.Taxes.Single().Name[SupportedLanguages.EN]);
    }

    [Fact]
    public void SerializeMasterData_drops_blank_names_and_empty_component_lists_of_nested_entries()
    {
        var b = new MenuBuilder();
        // A name that is only a space counts as blank.
        var blank = b.AddTax(" ", 21);
        b.AreaA.Components = [];

        var json = MenuJsonSerializer.SerializeMasterData(b.MasterData);

        // These asserts check the builder's own objects rather than the JSON, because serializing
        // changes its input.
        Assert.Null(blank.Name);
        Assert.Null(b.AreaA.Components);
        Assert.DoesNotContain("\" \"", json);
        Assert.DoesNotContain("\"Components\":[]", json);
    }

    [Fact]
    public void Clean_drops_blank_translations_and_empty_lists_and_Clone_copies()
    {
        var b = new MenuBuilder();
        var soups = b.Group("Soups");
        soups.Description = Text(" ");
        soups.Components = [];
        soups.CollectionReferences = [];
        Product(soups, "Soup").Components = [];
        // The group gets no items, so its empty list is expected to become null after Clean.
        var empty = b.Group("Empty");

        b.Description.Clean();

        Assert.Null(soups.Description);
        Assert.Null(soups.Components);
        Assert.Null(soups.CollectionReferences);
        Assert.Null(soups.Items![0].Components);
        Assert.Null(empty.Items);
        // Name holds non-blank text, so Clean keeps it.
        Assert.NotNull(soups.Name);

        var clone = b.Description.Clone();
        clone.Collections[0].Items![0].Price = 99m;
        // The price change on the clone must not reach the original item, which keeps its default
        // of 2.5.
        Assert.Equal(2.5m, soups.Items[0].Price);
    }
}
