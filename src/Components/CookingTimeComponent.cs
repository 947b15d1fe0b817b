// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// CookingTime is a plain int, so it reads zero until set.
/// </summary>
[ComponentType(ComponentTypes.CookingTime)]
public class CookingTimeComponent : ComponentBase
{
    public int CookingTime { get; set; }
}
