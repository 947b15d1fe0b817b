// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Deposit amount added for the item.
/// </summary>
[ComponentType(ComponentTypes.Deposit)]
public class DepositComponent : ComponentBase
{
    public decimal Deposit { get; set; }
}
