// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Carries the GroupOnReceipt type code; Enabled starts as false until set.
/// </summary>
[ComponentType(ComponentTypes.GroupOnReceipt)]
public class GroupOnReceiptComponent : ComponentBase
{
    public bool Enabled { get; set; }
}
