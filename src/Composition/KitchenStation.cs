/*
 * Merges and demerges a kitchen station through its Active flag, name and components, and Demerge
 * returns null once nothing nullable remains.
 */
using DalleRio.Application.Menu.Components;

namespace DalleRio.Application.Menu.Composition;

public class KitchenStation : Componentable
{
    public Guid Id { get; set; }

    public TranslationableString? Name { get; set; }

    public bool? Active { get; set; }

    internal void Merge(KitchenStation? other)
    {
        if (other.IsNull())
        {
            return;
        }
        
        MergeComponents(other!);
        
        this.OverrideIfNotEqual(other!, [
            nameof(Active)
        ]);
        
        (Name ??= new())
            .Merge(other!.Name);
    }

    internal KitchenStation? Demerge(KitchenStation? other)
    {
        // With no base station, Demerge keeps this station as it is.
        if (other.IsNull())
        {
            return this;
        }
        
        DemergeComponents(other!);
        
        this.SetNullIfEqual(other!, [
            nameof(Active)
        ]);

        // A station without a Name keeps it null here, whereas Merge creates an empty Name before
        // merging.
        Name = Name?.Demerge(other!.Name);

        if (this.AllNullablePropertiesAreNull())
        {
            return null;
        }

        return this;
    }
}
