/*
 * Holds background and text colors as comma-separated number strings with fixed defaults.
 */
namespace DalleRio.Application.Menu.Components;

[ComponentType(ComponentTypes.ProductGroupColors)]
public class ProductColorsComponent : ComponentBase
{
    public string BackgroundColor { get; set; } = "47,68,101";

    public string TextColor { get; set; } = "255,255,255";

}
