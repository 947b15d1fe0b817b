// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// IsSoldOut starts as true, so adding a bare component sets it.
/// </summary>
[ComponentType(ComponentTypes.SoldOut)]
public class SoldOutComponent : ComponentBase
{
    public bool? IsSoldOut { get; set; } = true;
}
