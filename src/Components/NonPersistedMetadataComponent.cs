/*
 * The same serialized key-value store as MetadataComponent, but with no merge overrides, so it
 * uses the reflection-based defaults from IComponent. Componentable reads its BaseMenuId and
 * IsInheritedFromBaseMenu entries, and nameof makes each constant's key string equal to its own
 * name.
 */
using DalleRio.Application.Menu.Serializers;

// ReSharper disable once CheckNamespace
namespace DalleRio.Application.Menu.Components;

[ComponentType(ComponentTypes.NonPersistedMetadata)]
public class NonPersistedMetadataComponent : ComponentBase, IComponent
{
    public Dictionary<string, string> Metadata { get; set; } = new();

    public T? Get<T>(string key) => Metadata.ContainsKey(key) ? MenuJsonSerializer.DeserializeComponentValue<T>(Metadata[key]) : default;
    public T? Get<T>(string key, T defaultValue) => Metadata.ContainsKey(key) ? MenuJsonSerializer.DeserializeComponentValue<T>(Metadata[key]) : defaultValue;

    public void Set<T>(string key, T value) => Metadata[key] = MenuJsonSerializer.SerializeComponentValues(value);

    public const string BaseMenuId = nameof(BaseMenuId);
    public const string IsInheritedFromBaseMenu = nameof(IsInheritedFromBaseMenu);
}
