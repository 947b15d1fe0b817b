// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// A null Labels means no value set, unlike Labels.None.
/// </summary>
[ComponentType(ComponentTypes.Labels)]
public class LabelsComponent : ComponentBase
{
    public Labels? Labels { get; set; } = null;
}
