// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Carries the KitchenReceiptText type code; a null text means none is set.
/// </summary>
[ComponentType(ComponentTypes.KitchenReceiptText)]
public class KitchenReceiptTextComponent : ComponentBase
{
    public string? KitchenReceiptText { get; set; }
}
