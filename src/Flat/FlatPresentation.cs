/*
 * Optional display styling: colour strings and image references, with separate full and thumbnail
 * variants for general and website use.
 */
namespace DalleRio.Application.Menu.Flat;

public class FlatPresentation
{
    public string? ForegroundColor { get; init; }

    public string? BackgroundColor { get; init; }

    public string? Image { get; init; }

    public string? ImageThumb { get; init; }

    public string? ImageWebsite { get; init; }

    public string? ImageThumbWebsite { get; init; }
}
