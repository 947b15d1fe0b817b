// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Every field is a nullable string, so each can stay unset on its own.
/// </summary>
[ComponentType(ComponentTypes.Presentation)]
public class PresentationComponent : ComponentBase
{
    /// <summary>
    /// No color format is checked here; any string is accepted.
    /// </summary>
    public string? ForegroundColor { get; set; }

    public string? BackgroundColor { get; set; }

    public string? Image { get; set; }
    
    public string? ImageThumb { get; set; }

    public string? ImageWebsite { get; set; }
    
    public string? ImageThumbWebsite { get; set; }
}
