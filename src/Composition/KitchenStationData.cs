/*
 * Combines the printer routing flag with a list of kitchen stations. Merge folds stations in by
 * Id, and Demerge compares them against a base to keep only what differs.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using DalleRio.Application.Menu.Components;

namespace DalleRio.Application.Menu.Composition;

public class KitchenStationData : Componentable
{
    public bool? ActivatePrinterRouting { get; set; }

    public List<KitchenStation>? KitchenStations { get; set; }

    internal void Merge(KitchenStationData? other)
    {
        if (other.IsNull())
        {
            return;
        }
        
        MergeComponents(other!);
        
        this.OverrideIfNotEqual(other!, [
            nameof(ActivatePrinterRouting)
        ]);

        // Stations missing here are appended as the same instance, and (KitchenStations ??= [])
        // creates the list on the first add. Matched stations merge field by field.
        foreach (KitchenStation otherKitchenStation in other!.KitchenStations.NullAsEnumerable())
        {
            KitchenStation? kitchenStation = KitchenStations.NullAsEnumerable().FirstOrDefault(i => i.Id == otherKitchenStation.Id);

            if (kitchenStation.IsNull())
            {
                (KitchenStations ??= []).Add(otherKitchenStation);
            }
            else
            {
                kitchenStation.Merge(otherKitchenStation);
            }
        }
    }

    internal KitchenStationData? Demerge(KitchenStationData? other)
    {
        if (other.IsNull())
        {
            // Unlike the other composition types, a null base still yields null when every
            // nullable property is already null, rather than returning this.
            return this.AllNullablePropertiesAreNull() ? null : this;
        }
        
        DemergeComponents(other!);

        this.SetNullIfEqual(other!, [
            nameof(ActivatePrinterRouting)
        ]);
        
        // A station with no base match gets null as its base and comes back unchanged from its own
        // Demerge.
        KitchenStations = KitchenStations.NullAsEnumerable()
            .Select(i => i.Demerge(other!.KitchenStations.NullAsEnumerable().FirstOrDefault(x => x.Id == i.Id)!))
            .CleanMergedList();
        
        if (this.AllNullablePropertiesAreNull())
        {
            return null;
        }

        return this;
    }
}
