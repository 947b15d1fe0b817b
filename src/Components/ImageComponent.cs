/*
 * Stores an image's location as three path strings; Data carries the System.Text.Json JsonIgnore
 * attribute, so that serializer skips it.
 */
using System.Text.Json.Serialization;

// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

[ComponentType(ComponentTypes.Image)]
public class ImageComponent : ComponentBase
{
    public string? ImageSource { get; set; }
    public string? FolderPath { get; set; }
    public string? FilePath { get; set; }
    [JsonIgnore] public string? Data { get; set; }
}
