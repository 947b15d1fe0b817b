// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Carries the PrintIndividualKitchenReceipt type code; Enabled starts as false until set.
/// </summary>
[ComponentType(ComponentTypes.PrintIndividualKitchenReceipt)]
public class PrintIndividualKitchenReceiptComponent : ComponentBase
{
    public bool Enabled { get; set; }
}
