// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Nullable, so null, the starting value, stays distinct from an explicit false.
/// </summary>
[ComponentType(ComponentTypes.PrintLabel)]
public class PrintLabelComponent : ComponentBase
{
    public bool? PrintLabel { get; set; } = null;
}
