// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Both bounds are nullable; null leaves that side of the choice count unbounded here.
/// </summary>
[ComponentType(ComponentTypes.ChoiceGroup)]
public class ChoiceGroupComponent : ComponentBase
{
    public int? MinimalChoiceCount { get; set; }

    public int? MaximalChoiceCount { get; set; }
}
