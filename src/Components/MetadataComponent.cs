/*
 * Stores typed values as strings in a dictionary, writing and reading them through
 * MenuJsonSerializer, and merges key by key. Merge copies every key from the other component, with
 * the other's value winning on a conflict; Demerge drops keys whose stored strings equal the
 * other's and returns null once the dictionary is empty.
 */
using DalleRio.Application.Menu.Serializers;

// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

[ComponentType(ComponentTypes.Metadata)]
public class MetadataComponent : ComponentBase, IComponent
{
    public Dictionary<string, string> Metadata { get; set; } = new();

    /// <summary>
    /// A missing key gives default(T) instead of throwing.
    /// </summary>
    public T? Get<T>(string key) => Metadata.ContainsKey(key) ? MenuJsonSerializer.DeserializeComponentValue<T>(Metadata[key]) : default;
    public T? Get<T>(string key, T defaultValue) => Metadata.ContainsKey(key) ? MenuJsonSerializer.DeserializeComponentValue<T>(Metadata[key]) : defaultValue;

    public void Set<T>(string key, T value) => Metadata[key] = MenuJsonSerializer.SerializeComponentValues(value);

    void IComponent.Merge(IComponent? other)
    {
        if (other is MetadataComponent componentOther)
        {
            foreach (var kvp in componentOther.Metadata.NullAsEnumerable())
            {
                // Metadata may have been set to null through its setter, hence the
                // null-conditional check and the ??= before adding.
                if (Metadata?.ContainsKey(kvp.Key) != true)
                {
                    (Metadata ??= new()).Add(kvp.Key, kvp.Value);
                }
                else if (Metadata[kvp.Key] != kvp.Value)
                {
                    Metadata[kvp.Key] = kvp.Value;
                }
            }
        }
    }

    IComponent? IComponent.Demerge(IComponent? other)
    {
        if (other is MetadataComponent componentOther)
        {
            foreach (var kvp in Metadata)
            {
                // Values count as equal only when the serialized strings match exactly.
                if (componentOther.Metadata?.TryGetValue(kvp.Key, out var value) == true && value == kvp.Value)
                {
                    Metadata.Remove(kvp.Key);
                }
            }

            return Metadata.IsEmpty() ? null : this;
        }
        
        return this;
    }
}
