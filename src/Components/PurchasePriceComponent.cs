// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// A plain decimal, so it reads zero until set.
/// </summary>
[ComponentType(ComponentTypes.PurchasePrice)]
public class PurchasePriceComponent : ComponentBase
{
    public decimal PurchasePrice { get; set; }
}
