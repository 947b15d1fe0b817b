// ReSharper disable once CheckNamespace
namespace DalleRio.Application.Menu.Components;

/// <summary>
/// A null Weekdays means no days set, which differs from a zero value.
/// </summary>
[ComponentType(ComponentTypes.Weekdays)]
public class WeekdaysComponent : ComponentBase
{
    public Weekdays? Weekdays { get; set; } = null;
}
