/*
 * Merges and demerges a reference to a collection. Merge overlays IsDeleted, IsDisabled,
 * CollectionId and the components, while Demerge passes them to SetNullIfEqual and returns null
 * when nothing nullable is left.
 */
namespace DalleRio.Application.Menu.Composition;

public class CollectionReference : Identifiable
{
    public Guid? CollectionId { get; set; }
    
    public bool? IsDeleted { get; set; }

    public bool? IsDisabled { get; set; }
    
    internal void Merge(CollectionReference? other)
    {
        if (other.IsNull())
        {
            return;
        }
        
        this.OverrideIfNotEqual(other!, [
            nameof(IsDeleted),
            nameof(IsDisabled),
            nameof(CollectionId)
        ]);
        
        MergeComponents(other!);
    }

    internal CollectionReference? Demerge(CollectionReference? other)
    {
        if (other.IsNull())
        {
            // With no base to compare against, the reference is returned unchanged.
            return this;
        }

        DemergeComponents(other!);
        
        this.SetNullIfEqual(other!, [
            nameof(IsDeleted),
            nameof(IsDisabled),
            nameof(CollectionId)
        ]);

        if (this.AllNullablePropertiesAreNull())
        {
            return null;
        }

        return this;
    }
}
