/*
 * Holds a menu as top-level collections that contain items and references to other collections,
 * and answers tree questions over it: lookup by Id, the parent of an object or component, and
 * components gathered up the parent chain. Parents come from containment, except for
 * sub-product-group collections, whose parent is the collection that references them, so walking
 * up from an item can climb through several collections. Lookups by Id and parent lookups are
 * stored in private dictionaries on first use and reused later. Other members copy the whole tree,
 * prune empty values, add or strip metadata that marks inheritance from a base menu, and merge or
 * demerge another description collection by collection.
 */
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Serializers;

namespace DalleRio.Application.Menu.Composition
{
    public class MenuDescription : Componentable
    {
        /// <summary>
        /// This is a settable property and may be null, so members read it through
        /// NullAsEnumerable, and Merge re-creates it with ??= before adding.
        /// </summary>
        public List<Collection> Collections { get; set; } = new List<Collection>();

        /// <summary>
        /// Lazily walks the tree in a fixed order and yields whatever the filter accepts: each
        /// top-level collection, then that collection's own references, then each of its items
        /// followed by that item's references. The filter receives this description so it can call
        /// the lookup methods. A referenced collection is reached only through its own entry in
        /// Collections, not through the reference, and nothing runs until the result is enumerated.
        /// </summary>
        public IEnumerable<Identifiable> GetAllIdentifiablesWith(Func<MenuDescription, Identifiable, bool> filter)
        {
            foreach (Collection collection in Collections.NullAsEnumerable())
            {
                if (filter(this, collection))
                {
                    yield return collection;
                }

                foreach (CollectionReference collectionReference in collection.CollectionReferences.NullAsEnumerable())
                {
                    if (filter(this, collectionReference))
                    {
                        yield return collectionReference;
                    }
                }

                foreach (Item item in collection.Items.NullAsEnumerable())
                {
                    if (filter(this, item))
                    {
                        yield return item;
                    }

                    foreach (CollectionReference collectionReference in item.CollectionReferences.NullAsEnumerable())
                    {
                        if (filter(this, collectionReference))
                        {
                            yield return collectionReference;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every T component, wherever it sits in the tree.
        /// </summary>
        public void RemoveAllComponentsOfType<T>()
            where T : IComponent
        {
            RemoveAllComponentsOfType<T>(_ =>  true);
        }

        /// <summary>
        /// Visits this description itself and then the same places as GetAllIdentifiablesWith: each
        /// collection, its references, each item and that item's references. It removes every T
        /// component the filter accepts. An object whose component list is null is skipped, because
        /// NullAsEnumerable turns null into an empty sequence.
        /// </summary>
        public void RemoveAllComponentsOfType<T>(Func<T, bool> filter)
            where T : IComponent
        {
            foreach (T component in GetComponents<T>().NullAsEnumerable().Where(filter))
            {
                RemoveComponent(component);
            }

            foreach (Collection collection in Collections.NullAsEnumerable())
            {
                foreach (T component in collection.GetComponents<T>().NullAsEnumerable().Where(filter))
                {
                    collection.RemoveComponent(component);
                }

                foreach (CollectionReference reference in collection.CollectionReferences.NullAsEnumerable())
                {
                    foreach (T component in reference.GetComponents<T>().NullAsEnumerable().Where(filter))
                    {
                        reference.RemoveComponent(component);
                    }
                }

                foreach (Item item in collection.Items.NullAsEnumerable())
                {
                    foreach (T component in item.GetComponents<T>().NullAsEnumerable().Where(filter))
                    {
                        item.RemoveComponent(component);
                    }

                    foreach (CollectionReference reference in item.CollectionReferences.NullAsEnumerable())
                    {
                        foreach (T component in reference.GetComponents<T>().NullAsEnumerable().Where(filter))
                        {
                            reference.RemoveComponent(component);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects T components from the collections above the given object, not from the object
        /// itself. It starts at the nearest ancestor Collection and climbs from collection to
        /// collection, pairing each component with the collection that holds it. Results come
        /// nearest first; a null argument, or an object with no Collection ancestor, yields an
        /// empty list.
        /// </summary>
        public IEnumerable<InheritedComponent<T>> GetInheritedComponents<T>(Componentable identifiable)
            where T : IComponent
        {
            List<InheritedComponent<T>> pairs = new List<InheritedComponent<T>>();
            if (identifiable.IsNull())
            {
                return pairs;
            }

            Collection? collection = GetParentOfType<Collection>(identifiable);
            if (collection == null)
            {
                return pairs;
            }

            // Example: for an item in sub-product group B, which collection A references, the list
            // holds B's components and then A's. The loop ends once GetParentOfType finds no
            // Collection above A.
            while (true)
            {
                IEnumerable<T> components = collection.GetComponents<T>();
                if (components.IsNotNullOrEmpty())
                {
                    pairs.AddRange(components.Select(i => new InheritedComponent<T>
                    {
                        Collection = collection,
                        Component = i
                    }));
                }

                collection = GetParentOfType<Collection>(collection);
                if (collection == null)
                {
                    break;
                }
            }

            return pairs;
        }


        /// <summary>
        /// Unlike GetInheritedComponents, this includes the object's own components and climbs
        /// through every parent, not only collections.
        /// </summary>
        public IEnumerable<T> GetComponentsRecursive<T>(Componentable identifiable)
            where T : IComponent
        {
            List<T> components = new List<T>();
            if (identifiable.IsNull())
            {
                return components;
            }

            Componentable? current = identifiable;
            while (true)
            {
                components.AddRange(current.GetComponents<T>());
                current = GetParent(current);
                if (current == null)
                {
                    break;
                }
            }

            return components;
        }

        /// <summary>
        /// Starts from the parent, so a T on the object itself is ignored. With no parent,
        /// GetComponentRecursive receives null and returns default.
        /// </summary>
        public T? GetInheritedComponentRecursive<T>(Componentable identifiable)
            where T : IComponent
        {
            return GetComponentRecursive<T>(GetParent(identifiable));
        }

        /// <summary>
        /// Returns the nearest T up the parent chain, starting with the object itself. The first
        /// holder found wins, so a value set lower in the tree overrides one set higher up.
        /// </summary>
        public T? GetComponentRecursive<T>(Componentable identifiable)
            where T : IComponent
        {
            if (identifiable.IsNull())
            {
                return default;
            }

            Componentable? current = identifiable;
            while (true)
            {
                T? component = current.GetComponent<T>();
                if (component.IsNotNull())
                {
                    return component;
                }

                current = GetParent(current);
                if (current == null)
                {
                    break;
                }
            }

            return default;
        }

        // Identifiables
        //------------------------------------------

        private readonly Dictionary<Guid, Identifiable?> _identifiablesParentMap = new Dictionary<Guid, Identifiable?>();
        /// <summary>
        /// Maps a component Id to the object whose component list holds it; GetParent(IComponent)
        /// fills it.
        /// </summary>
        private readonly Dictionary<Guid, Identifiable?> _componentParentMap = new Dictionary<Guid, Identifiable?>();
        /// <summary>
        /// Maps an Id to the object GetObjectById found. Like both parent maps, an entry is written
        /// on the first lookup, including null for a miss, and later calls read the entry without
        /// searching Collections again.
        /// </summary>
        private readonly Dictionary<Guid, Identifiable?> _identifiablesMap = new Dictionary<Guid, Identifiable?>();

        public Identifiable? GetObjectById(Guid id)
        {
            return GetObjectByIdFromMap(id, GetObjectByIdFactory);
        }

        private Identifiable? GetObjectByIdFromMap(Guid id, Func<Guid, Identifiable?> factory)
        {
            if (!_identifiablesMap.ContainsKey(id))
            {
                _identifiablesMap[id] = factory(id);
            }
            return _identifiablesMap[id];
        }

        /// <summary>
        /// Searches in a fixed order, and the first match wins: top-level collections, their
        /// references, their items, then the items' references. Components are not searched, so a
        /// component Id returns null here.
        /// </summary>
        private Identifiable? GetObjectByIdFactory(Guid id)
        {
            Identifiable? identifiable = Collections.NullAsEnumerable().FirstOrDefault(i => i.Id == id);
            if (identifiable == null)
            {
                identifiable = Collections.NullAsEnumerable().SelectMany(i => i.CollectionReferences.NullAsEnumerable()).FirstOrDefault(i => i.Id == id);
            }
            if (identifiable == null)
            {
                identifiable = Collections.NullAsEnumerable().SelectMany(i => i.Items.NullAsEnumerable()).FirstOrDefault(i => i.Id == id);
            }
            if (identifiable == null)
            {
                identifiable = Collections.NullAsEnumerable().SelectMany(i => i.Items.NullAsEnumerable()).SelectMany(i => i.CollectionReferences.NullAsEnumerable()).FirstOrDefault(i => i.Id == id);
            }
            return identifiable;
        }

        /// <summary>
        /// Resolves a reference to its target by matching CollectionId against the top-level
        /// collections; it returns null when no collection has that Id.
        /// </summary>
        public Collection? GetCollection(CollectionReference collectionReference)
        {
            return Collections.NullAsEnumerable().FirstOrDefault(i => i.Id == collectionReference.CollectionId);
        }

        /// <summary>
        /// Only an Identifiable can have a parent; any other Componentable gets null.
        /// </summary>
        public Identifiable? GetParent(Componentable componentable)
        {
            if (componentable is not Identifiable identifiable)
            {
                return null;
            }

            return GetParent(identifiable);
        }

        /// <summary>
        /// Returns null for an unknown Id: GetObjectById yields null, and the map lookup returns
        /// null for null input.
        /// </summary>
        public Identifiable? GetParent(Guid id)
        {
            return GetParent(GetObjectById(id));
        }

        public Identifiable? GetParent(Identifiable? identifiable)
        {
            return GetParentFromMap(identifiable, GetParentFromDescription);
        }

        /// <summary>
        /// Caches by Id, so two objects that share an Id share one cached parent.
        /// </summary>
        private Identifiable? GetParentFromMap(Identifiable? identifiable, Func<Identifiable, Identifiable?> factory)
        {
            if (identifiable.IsNull())
            {
                return null;
            }

            if (!_identifiablesParentMap.ContainsKey(identifiable.Id))
            {
                _identifiablesParentMap[identifiable.Id] = factory(identifiable);
            }
            return _identifiablesParentMap[identifiable.Id];
        }

        /// <summary>
        /// Parent rules: an item's parent is the collection that lists it, and a sub-product-group
        /// collection's parent is the first collection holding a reference to it. A reference's
        /// parent is the collection or item that holds it. Any other collection is a root and gets
        /// null, which ends every upward walk.
        /// </summary>
        public Identifiable? GetParentFromDescription(Identifiable identifiable)
        {
            return identifiable switch
            {
                Item item => GetParent(item),
                Collection { CollectionType: CollectionTypes.SubProductGroup } collection => GetParent(collection),
                CollectionReference r => GetParent(r),
                _ => null
            };
        }

        private Identifiable? GetParent(Item item)
        {
            // If an item Id appears in more than one collection, the first one in Collections is
            // taken.
            return Collections.NullAsEnumerable().FirstOrDefault(i => i.Items.NullAsEnumerable().Any(x => x.Id == item.Id));
        }

        private Identifiable? GetParent(Collection collection)
        {
            // Only references held directly by collections count; a reference held by an item does
            // not make anything a parent here. Example: if A and C both reference B, B's parent is
            // whichever of A and C comes first in Collections.
            return Collections.NullAsEnumerable().FirstOrDefault(i => i.CollectionReferences.NullAsEnumerable().Any(x => x.CollectionId == collection.Id));
        }

        private Identifiable? GetParent(CollectionReference collectionReference)
        {
            // References held by collections are checked before references held by items.
            Identifiable? parent = Collections.NullAsEnumerable().FirstOrDefault(i => i.CollectionReferences.NullAsEnumerable().Any(x => x.Id == collectionReference.Id));
            if (parent == null)
            {
                parent = Collections.NullAsEnumerable().SelectMany(i => i.Items.NullAsEnumerable()).FirstOrDefault(i => i.CollectionReferences.NullAsEnumerable().Any(x => x.Id == collectionReference.Id));
            }
            return parent;
        }

        // IComponents
        //------------------------------------------

        public Identifiable? GetParent(IComponent? component)
        {
            // Uses _componentParentMap, keyed by component Id and kept apart from the map for
            // Identifiables.
            return GetParentFromMap(component, GetParentFromDescription);
        }

        private Identifiable? GetParentFromMap(IComponent? component, Func<IComponent?, Identifiable?> factory)
        {
            if (component.IsNull())
            {
                return null;
            }

            if (!_componentParentMap.ContainsKey(component.Id))
            {
                _componentParentMap[component.Id] = factory(component);
            }

            return _componentParentMap[component.Id];
        }

        private Identifiable? GetParentFromDescription(IComponent? component)
        {
            // Uses the same search order as GetObjectByIdFactory, matching on component Ids.
            // Components held by this description itself are not searched, so their parent is
            // null.
            Identifiable? identifiable = Collections.NullAsEnumerable().FirstOrDefault(i => i.Components.NullAsEnumerable().Any(x => x.Id == component.Id));
            if (identifiable == null)
            {
                identifiable = Collections.NullAsEnumerable().SelectMany(i => i.CollectionReferences.NullAsEnumerable()).FirstOrDefault(i => i.Components.NullAsEnumerable().Any(x => x.Id == component.Id));
            }
            if (identifiable == null)
            {
                identifiable = Collections.NullAsEnumerable().SelectMany(i => i.Items.NullAsEnumerable()).FirstOrDefault(i => i.Components.NullAsEnumerable().Any(x => x.Id == component.Id));
            }
            if (identifiable == null)
            {
                identifiable = Collections.NullAsEnumerable().SelectMany(i => i.Items.NullAsEnumerable()).SelectMany(i => i.CollectionReferences.NullAsEnumerable()).FirstOrDefault(x => x.Components.NullAsEnumerable().Any(c => c.Id == component.Id));
            }
            return identifiable;
        }


        /// <summary>
        /// Input that is not an Identifiable yields default.
        /// </summary>
        public T? GetParentOfType<T>(Componentable componentable)
            where T : Componentable
        {
            if (componentable is not Identifiable identifiable)
            {
                return default;
            }

            return GetParentOfType<T>(identifiable);
        }

        /// <summary>
        /// Starts from the parent, so the object itself never matches even if it is a T. It climbs
        /// until it finds a T or GetParent returns null.
        /// </summary>
        public T? GetParentOfType<T>(Identifiable identifiable)
            where T : Componentable
        {
            Identifiable? current = identifiable;
            while ((current = GetParent(current)) != null)
            {
                if (current is T t)
                {
                    return t;
                }
            }

            return default;
        }

        /// <summary>
        /// Unlike the Identifiable overload, the first candidate is the object that holds the
        /// component. For example, a component held directly by a Collection returns that
        /// collection when T is Collection.
        /// </summary>
        public T? GetParentOfType<T>(IComponent component)
            where T : Componentable
        {
            Identifiable? current = GetParent(component);
            while (true)
            {
                if (current is T t)
                {
                    return t;
                }
                
                // A null start is handled here too: GetParent(null) returns null, which ends the
                // loop.
                current = GetParent(current);
                if (current == null)
                {
                    break;
                }
            }

            return default;
        }

        public IEnumerable<Collection> GetReferencedCollections(IEnumerable<CollectionReference> collectionReferences)
        {
            // Keeps the order of the references and drops any whose CollectionId matches no
            // top-level collection; duplicates stay. ToList runs every lookup immediately rather
            // than on enumeration.
            return collectionReferences.Select(i => Collections.NullAsEnumerable().FirstOrDefault(c => c.Id == i.CollectionId)).Where(i => i.IsNotNull()).ToList();
        }

        public IEnumerable<Guid> GetKitchenStationsRecursive(Identifiable identifiable)
        {
            // Gathers station Ids from the object and every ancestor, then removes duplicates
            // while keeping each first occurrence, so Ids from nearer objects come first.
            return GetComponentsRecursive<KitchenStationsComponent>(identifiable).SelectMany(i => i.KitchenStationIds).Distinct().ToList();
        }

        public IEnumerable<Guid> GetTimeBlocksRecursive(Identifiable identifiable)
        {
            // Uses the same walk and de-duplication as GetKitchenStationsRecursive, for time block
            // Ids.
            return GetComponentsRecursive<TimeBlockComponent>(identifiable).SelectMany(i => i.TimeBlockIds).Distinct().ToList();
        }

        /// <summary>
        /// Makes a deep copy by a JSON round trip, so only what MenuJsonSerializer writes survives
        /// in the copy.
        /// </summary>
        public MenuDescription Clone()
        {
            return MenuJsonSerializer.DeserializeMenuDescription(MenuJsonSerializer.SerializeMenuDescription(this));
        }

        /// <summary>
        /// Changes this instance in place and returns it. A translatable string whose translations
        /// are all blank becomes null; an empty Translations counts too, since All is true when
        /// there are no elements.
        /// </summary>
        public MenuDescription Clean()
        {
            this.ForEachProperty<TranslationableString>(interactor =>
            {
                TranslationableString? value = interactor.GetValue();
                if (!value.IsNull() && !value!.Translations.IsNull())
                {
                    if (value!.Translations!.All(i => i.Value.IsNullOrWhiteSpace()))
                    {
                        interactor.SetValue(null);
                    }
                }
            }, true);
            // Empty component, reference, collection and item lists then become null, so after
            // Clean any of them may be null; the NullAsEnumerable reads elsewhere accept that.
            this.ForEachProperty<IEnumerable<IComponent>>(interactor => SetToNullWhenEmpty(interactor), true);
            this.ForEachProperty<IEnumerable<CollectionReference>>(interactor => SetToNullWhenEmpty(interactor), true);
            this.ForEachProperty<IEnumerable<Collection>>(interactor => SetToNullWhenEmpty(interactor), true);
            this.ForEachProperty<IEnumerable<Item>>(interactor => SetToNullWhenEmpty(interactor), true);
            return this;
        }

        /// <summary>
        /// Sets inheritance information about the base menu
        /// </summary>
        /// <param name="baseMenuId">Id of a base menu from which inheritance occured</param>
        /// <returns>Persisted menu description with base menu information added</returns>
        public MenuDescription AddBaseMenuInformation(Guid baseMenuId)
        {
            // One instance is created and added to every list, so all those lists share the same
            // component and its single Id. GetParent on it therefore returns the first holder
            // found.
            NonPersistedMetadataComponent metadataComponent = new NonPersistedMetadataComponent();

            metadataComponent.Set("BaseMenuId", baseMenuId);
            metadataComponent.Set("IsInheritedFromBaseMenu", true);

            // Walks Collections rather than this, so components on the description itself get no
            // metadata. A null component list is replaced by a new list that holds just the
            // metadata.
            Collections.ForEachProperty<IEnumerable<IComponent>>(interactor =>
            {
                List<IComponent> components = interactor.GetValue()?.ToList() ?? new List<IComponent>();

                components.Add(metadataComponent);

                interactor.SetValue(components);
            }, true);

            return this;
        }

        /// <summary>
        /// Removes inheritance metadata added with <see cref="AddBaseMenuInformation"/> method.
        /// </summary>
        /// <returns>Persisted menu description without base menu information</returns>
        public MenuDescription CleanBeforePersisting()
        {
            // Walks the whole description and removes every NonPersistedMetadataComponent,
            // whatever added it.
            this.ForEachProperty<IEnumerable<IComponent>>(interactor =>
            {
                List<IComponent>? components = interactor.GetValue()?.ToList();

                if (components.IsNull())
                {
                    return;
                }

                bool modified = false;

                // Iterates a copy, so Remove can change the list without breaking the enumeration.
                foreach (NonPersistedMetadataComponent component in components.ToList().OfType<NonPersistedMetadataComponent>())
                {
                    components.Remove(component);

                    modified = true;
                }

                // Writes back only when something was removed; a list left empty stays an empty
                // list rather than null.
                if (modified)
                {
                    interactor.SetValue(components);
                }
            }, true);

            return this;
        }

        /// <summary>
        /// Null and non-empty sequences are left as they are.
        /// </summary>
        private static void SetToNullWhenEmpty<T>(PropertyInteractor<IEnumerable<T>> interactor)
        {
            IEnumerable<T>? components = interactor.GetValue();
            if (components.IsNotNull() && components!.IsEmpty())
            {
                interactor.SetValue(null);
            }
        }

        /// <summary>
        /// Merges this description's own components first, then each collection of other. A
        /// collection with the same Id is merged into the existing one in place; any other is
        /// appended as the same instance, not as a copy.
        /// </summary>
        public void Merge(MenuDescription? other)
        {
            if (other.IsNull())
            {
                return;
            }

            MergeComponents(other);

            // ToList takes a snapshot of other's collections before this list can grow.
            foreach (Collection otherCollection in other.Collections.NullAsEnumerable().ToList())
            {
                Collection? collection = Collections.NullAsEnumerable().FirstOrDefault(i => i.Id == otherCollection.Id);
                if (collection.IsNull())
                {
                    (Collections ??= new List<Collection>()).Add(otherCollection);
                }
                else
                {
                    collection!.Merge(otherCollection);
                }
            }
        }

        /// <summary>
        /// Removes other's contribution from this instance: description-level components first,
        /// then each collection, demerged against other's collection with the same Id, or against
        /// null when other has none. It returns this when other is null, and null when every
        /// nullable property ends up null, so callers must handle a null result.
        /// </summary>
        public MenuDescription? Demerge(MenuDescription? other)
        {
            if (other.IsNull())
            {
                return this;
            }

            DemergeComponents(other);
            
            Collections = Collections.NullAsEnumerable().Select(i => i.Demerge(other!.Collections.NullAsEnumerable().FirstOrDefault(x => x.Id == i.Id))).CleanMergedList();
            
            return this.AllNullablePropertiesAreNull() ? null : this;
        }
    }
}
