/*
 * Folds one menu item into another and reduces an item to what differs from a base item. Merge
 * overlays the scalar fields, name and description, and folds collection references in by Id,
 * appending any that don't match. Demerge pairs references with the base by Id and returns null
 * once no nullable property remains.
 */
using System.ComponentModel;

namespace DalleRio.Application.Menu.Composition;

public class Item : NamedIdentifiable
{
    public bool? IsDeleted { get; set; }

    public bool? IsDisabled { get; set; }

    public string? PublicId { get; set; }

    public TranslationableString? Description { get; set; }

    public Guid? TaxId { get; set; }

    public decimal? Price { get; set; }

    public string? QuickProductCode { get; set; }
    
    public List<CollectionReference>? CollectionReferences { get; set; }

    internal void Merge(Item? other)
    {
        if (other.IsNull())
        {
            return;
        }

        MergeComponents(other!);

        this.OverrideIfNotEqual(other!, [
            nameof(IsDeleted),
            nameof(IsDisabled),
            nameof(PublicId),
            nameof(TaxId),
            nameof(QuickProductCode),
            nameof(Price),
        ]);

        (Name ??= new())
            .Merge(other!.Name);

        (Description ??= new())
            .Merge(other!.Description);

        // A reference whose Id is not yet present is appended as the same instance, and a matched
        // one is merged in place.
        foreach (CollectionReference otherCollectionReference in other!.CollectionReferences.NullAsEnumerable())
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

    internal Item? Demerge(Item? other)
    {
        if (other.IsNull())
        {
            return this;
        }

        DemergeComponents(other!);

        this.SetNullIfEqual(other!, [
            nameof(IsDeleted),
            nameof(IsDisabled),
            nameof(PublicId),
            nameof(TaxId),
            nameof(QuickProductCode),
            nameof(Price),
        ]);

        // Name and Description are demerged only if present, so a null one stays null.
        Name = Name?.Demerge(other!.Name);
        
        Description = Description?.Demerge(other!.Description);
        
        // A reference without a base match gets null from FirstOrDefault and is returned unchanged
        // by its own Demerge.
        CollectionReferences = CollectionReferences.NullAsEnumerable()
            .Select(i => i.Demerge(other!.CollectionReferences.NullAsEnumerable().FirstOrDefault(x => x.Id == i.Id)!))
            .CleanMergedList();
        

        // An item left with nothing of its own becomes null, and Collection.Demerge then passes it
        // on to CleanMergedList.
        if (this.AllNullablePropertiesAreNull())
        {
            return null;
        }

        return this;
    }
}
