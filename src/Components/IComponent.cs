/*
 * Gives every component an Id and default implementations of Merge and Demerge. Both pick the
 * runtime type's public instance properties whose type passes IsNullable and hand their names to
 * MergeUtilities; a class can replace either method, as KitchenStationsComponent and
 * MetadataComponent do.
 */
using System.Reflection;

// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

public interface IComponent
{
    public Guid Id { get; set; }

    public void Merge(IComponent? other)
    {
        if (other.IsNull())
        {
            return;
        }
        
        var propertyNamesToUpdate =
            this.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(i => i.PropertyType.IsNullable())
                .Select(i => i.Name)
                .ToArray();
        
        MergeUtilities.OverrideIfNotEqual(this, other, propertyNamesToUpdate);
    }
    
    public IComponent? Demerge(IComponent? other)
    {
        if (other.IsNull())
        {
            return this;
        }
        
        var propertyNamesToUpdate =
            this.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(i => i.PropertyType.IsNullable())
                .Select(i => i.Name)
                .ToArray();
        
        MergeUtilities.SetNullIfEqual(this, other, propertyNamesToUpdate);

        // A null result lets DemergeComponents hand the emptied component to CleanMergedList as
        // null.
        return MergeUtilities.AllPropertiesAreNull(this, propertyNamesToUpdate) ? null : this;
    }
}
