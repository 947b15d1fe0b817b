/*
 * Folds one collection into another and strips a collection back to what differs from a base
 * collection. Merge overlays the other's flags, type, name and description, then folds in its
 * items and collection references by Id, appending any that don't match. Demerge pairs its own
 * entries with the base's entries by Id and returns null once AllNullablePropertiesAreNull reports
 * true.
 */
using System.ComponentModel;

namespace DalleRio.Application.Menu.Composition;

public class Collection : NamedIdentifiable
{
    public bool? IsDeleted { get; set; }

    public bool? IsDisabled { get; set; }

    public TranslationableString? Description { get; set; }

    public CollectionTypes? CollectionType { get; set; }

    public List<Item>? Items { get; set; }

    public List<CollectionReference>? CollectionReferences { get; set; }

    internal void Merge(Collection? other)
    {
        if (other.IsNull())
        {
            return;
        }

        MergeComponents(other!);

        this.OverrideIfNotEqual(other!, [
            nameof(IsDeleted),
            nameof(IsDisabled),
            nameof(CollectionType)
        ]);

        (Name ??= new())
            .Merge(other!.Name);

        (Description ??= new())
            .Merge(other!.Description);

        // Loops over a copy of the other's items, so appending to Items does not disturb the loop
        // even when both collections share one list.
        foreach (Item otherItem in other!.Items.NullAsEnumerable().ToList()!)
        {
            Item? item = Items.NullAsEnumerable().FirstOrDefault(i => i.Id == otherItem.Id);

            // An item with no Id match is added as the same instance, not a copy, so later changes
            // to it show in both collections.
            if (item.IsNull())
            {
                (Items ??= new()).Add(otherItem!);
            }
            else
            {
                item.Merge(otherItem!);
            }
        }
        
        foreach (CollectionReference otherCollectionReference in other!.CollectionReferences.NullAsEnumerable().ToList()!)
        {
            CollectionReference? collectionReference = CollectionReferences.NullAsEnumerable().FirstOrDefault(i => i.Id == otherCollectionReference.Id);

            if (collectionReference.IsNull())
            {
                (CollectionReferences ??= new()).Add(otherCollectionReference!);
            }
            else
            {
                collectionReference.Merge(otherCollectionReference!);
            }
        }
    }

    internal Collection? Demerge(Collection? other)
    {
        if (other.IsNull())
        {
            return this;
        }

        DemergeComponents(other!);

        this.SetNullIfEqual(other!, [
            nameof(IsDeleted),
            nameof(IsDisabled),
            nameof(CollectionType)
        ]);
        
        // A null Name stays null here, whereas Merge creates an empty one before merging.
        Name = Name?.Demerge(other!.Name);
        
        Description = Description?.Demerge(other!.Description);

        // Each own item is demerged against the base item with the same Id. When there is no
        // match, FirstOrDefault gives null and that item's Demerge returns it unchanged.
        Items = Items.NullAsEnumerable()
            .Select(i => i.Demerge(other!.Items.NullAsEnumerable().FirstOrDefault(x => x.Id == i.Id)!))
            .CleanMergedList();

        CollectionReferences = CollectionReferences.NullAsEnumerable()
            .Select(i => i.Demerge(other!.CollectionReferences.NullAsEnumerable().FirstOrDefault(x => x.Id == i.Id)!))
            .CleanMergedList();

        if (this.AllNullablePropertiesAreNull())
        {
            return null;
        }

        return this;
    }
}
