// ReSharper disable once CheckNamespace
namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Carries the DigitalProduct type code; the flag starts as false until set.
/// </summary>
[ComponentType(ComponentTypes.DigitalProduct)]
public class DigitalProductComponent : ComponentBase
{
    public bool ProductIsDigital { get; set; }
}
