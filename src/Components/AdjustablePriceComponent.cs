// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Carries the AdjustablePrice type code; the flag starts as false until set.
/// </summary>
[ComponentType(ComponentTypes.AdjustablePrice)]
public class AdjustablePriceComponent : ComponentBase
{
    public bool PriceIsAdjustable { get; set; } = false;
}
