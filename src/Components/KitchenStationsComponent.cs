// ReSharper disable once CheckNamespace

using DalleRio.Application.Menu.Serializers;

namespace DalleRio.Application.Menu.Components;

[ComponentType(ComponentTypes.KitchenStations)]
public class KitchenStationsComponent : ComponentBase, IComponent
{
    public List<Guid>? KitchenStationIds { get; set; }

    /// <summary>
    /// Replaces the reflection-based default with a set union: ids from the other component that
    /// are not present yet are appended, and another component type changes nothing.
    /// </summary>
    void IComponent.Merge(IComponent? other)
    {
        if (other is KitchenStationsComponent componentOther)
        {
            foreach (var kitchenStationId in componentOther.KitchenStationIds.NullAsEnumerable())
            {
                if (!KitchenStationIds.NullAsEnumerable().Contains(kitchenStationId))
                {
                    (KitchenStationIds ??= new()).Add(kitchenStationId);
                }
            }
        }
    }

    /// <summary>
    /// Keeps only ids missing from the other component and returns null when the resulting
    /// KitchenStationIds is null; another component type leaves this unchanged.
    /// </summary>
    IComponent? IComponent.Demerge(IComponent? other)
    {
        if (other is KitchenStationsComponent componentOther)
        {
            KitchenStationIds = KitchenStationIds.NullAsEnumerable()
                                .Where(i => !componentOther.KitchenStationIds.NullAsEnumerable().Contains(i))
                                .AnyAsListOrNull();

            return KitchenStationIds.IsNull()
                ? null
                : this;
        }
        
        return this;
    }
}
