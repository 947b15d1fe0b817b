/*
 * Holds a lazily created list of components on a menu entity and offers typed lookup, add, remove
 * and upsert helpers over it, plus merging and demerging of the whole list against another
 * Componentable. Lookups select by runtime type through OfType, so the first component of a type
 * wins when several are present; the filtered lookups then keep only FilterableComponent instances
 * whose Match accepts the given sales channel and area. Every mutator creates the list on first
 * use, so Components can start null. MergeComponents pairs components by Id and calls each one's
 * Merge, while DemergeComponents calls Demerge on each against its same-Id counterpart and
 * rebuilds the list from the results.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using DalleRio.Application.Menu.Serializers;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

public abstract class Componentable
{
    public List<IComponent>? Components { get; set; }

    /// <summary>
    /// ToList makes the result a snapshot; a component whose Match rejects the channel and area
    /// pair is left out.
    /// </summary>
    public IEnumerable<T> GetComponents<T>(Guid? salesChannelId, Guid? salesAreaId) where T : FilterableComponent => GetComponents<T>().Where(i => i.Match(salesChannelId, salesAreaId)).ToList();

    public T? GetComponent<T>(Guid? salesChannelId, Guid? salesAreaId) where T : FilterableComponent => GetComponents<T>(salesChannelId, salesAreaId).FirstOrDefault();

    public bool HasComponent<T>(Guid? salesChannelId, Guid? salesAreaId) where T : FilterableComponent => GetComponent<T>(salesChannelId, salesAreaId) != null;

    public bool HasComponent<T>() where T : IComponent => GetComponent<T>() != null;

    /// <summary>
    /// OfType also matches subclasses, so asking for FilterableComponent returns an
    /// ItemAvailabilityComponent or PriceModifierComponent too.
    /// </summary>
    public T? GetComponent<T>() where T : IComponent => Components.NullAsEnumerable().OfType<T>().FirstOrDefault();

    public IEnumerable<T> GetComponents<T>() where T : IComponent => Components.NullAsEnumerable().OfType<T>().ToList();

    /// <summary>
    /// The factory runs only when no component of type T exists; its result is appended to the list
    /// and returned.
    /// </summary>
    public T GetOrAddComponent<T>(Func<T> factory) where T : IComponent
    {
        var component = GetComponent<T>();

        if (component.IsNull())
        {
            component = factory();
            AddComponent(component);
        }

        return component;
    }

    public T GetOrAddComponent<T>() where T : IComponent, new()
    {
        var component = GetComponent<T>();

        if (component.IsNull())
        {
            component = new();
            AddComponent(component);
        }

        return component;
    }

    /// <summary>
    /// insert runs on the existing component, or on a fresh T when there is none; predicate then
    /// decides: true removes an existing component, false adds the fresh one if nothing existed. An
    /// existing component is changed in place, and the JSON taken before insert only feeds the
    /// console line reporting a difference.
    /// </summary>
    public void UpsertOrRemoveComponent<T>(Action<T> insert, Func<T, bool> predicate) where T : IComponent, new()
    {
        var component = GetComponent<T>();
        var oldJson = component?.ToJson(Formatting.Indented);

        var newComponent = component ?? new T();
        
        insert(newComponent);

        if (predicate(newComponent))
        {
            if (component.IsNotNull())
            {
                Console.WriteLine("Remove component: " + newComponent.ToJson());
                RemoveComponent(component);
            }
        }
        else
        {
            if (component.IsNull())
            {
                Console.WriteLine("Add component: " + newComponent.ToJson());
                AddComponent(newComponent);
            }
            else
            {
                var newJson = newComponent.ToJson(Formatting.Indented);

                if (oldJson != newJson)
                {
                    Console.WriteLine("Updated component: NEW: " + newJson + " | OLD: " + oldJson);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as the overload above, but the lookup only sees components matching the channel
    /// and area, and nothing is logged.
    /// </summary>
    public void UpsertOrRemoveComponent<T>(Guid? salesChannelId, Guid? salesAreaId, Action<T> update, Func<T, bool> removeFilter) where T : FilterableComponent, new()
    {
        var component = GetComponent<T>(salesChannelId, salesAreaId);
        var newComponent = component ?? new T();

        update(newComponent);

        if (removeFilter(newComponent))
        {
            if (component.IsNotNull())
            {
                RemoveComponent(component);
            }
        }
        else
        {
            if (component.IsNull())
            {
                AddComponent(newComponent);
            }
        }
    }

    public void AddComponent<T>() where T : IComponent, new() => (Components ??= new()).Add(new T());

    public void AddComponent(IComponent component) => (Components ??= new()).Add(component);

    public void RemoveComponent(IComponent component) => (Components ??= new()).Remove(component);

    /// <summary>
    /// Compares exact runtime types, unlike OfType, so subclasses of T stay in the list.
    /// </summary>
    public void RemoveAllComponents<T>() => (Components ??= new()).RemoveAll(i => i.GetType() == typeof(T));

    /// <summary>
    /// False when there is no NonPersistedMetadataComponent or its key is absent.
    /// </summary>
    public bool IsInheritedFromBaseMenu() => GetComponent<NonPersistedMetadataComponent>()?.Get<bool>(NonPersistedMetadataComponent.IsInheritedFromBaseMenu) ?? false;

    public Guid? GetBaseMenuId() => GetComponent<NonPersistedMetadataComponent>()?.Get<Guid>(NonPersistedMetadataComponent.BaseMenuId);

    /// <summary>
    /// A component from other with no same-Id match here is added as the same object, so both
    /// Componentables then hold it; a match is merged through that component's own Merge.
    /// </summary>
    internal void MergeComponents(Componentable other)
    {
        if (other.IsNull())
        {
            return;
        }

        foreach (var otherComponent in other.Components.NullAsEnumerable().ToList())
        {
            var component = Components.NullAsEnumerable().FirstOrDefault(i => i.Id == otherComponent.Id);

            if (component.IsNull())
            {
                (Components ??= new()).Add(otherComponent);
            }
            else
            {
                component.Merge(otherComponent);
            }
        }
    }

    /// <summary>
    /// Each component is demerged against its same-Id partner in other, or against null when there
    /// is none, which returns it unchanged; the results, nulls included, go to CleanMergedList to
    /// form the new list.
    /// </summary>
    internal void DemergeComponents(Componentable? other)
    {
        if (other == null)
        {
            return;
        }
        
        Components = MergeUtilities.CleanMergedList(
            Components.NullAsEnumerable().Select(i => i.Demerge(other.Components.NullAsEnumerable().FirstOrDefault(x => x.Id == i.Id)))
        );
    }
}
