// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Carries the GiftCardProduct type code; the flag starts as false until set.
/// </summary>
[ComponentType(ComponentTypes.GiftCardProduct)]
public class GiftCardProductComponent : ComponentBase
{
    public bool ProductIsGiftCard { get; set; }
}
