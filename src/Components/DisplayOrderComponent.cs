// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// A null DisplayOrder means no position has been set for this entity.
/// </summary>
[ComponentType(ComponentTypes.DisplayOrder)]
public class DisplayOrderComponent : ComponentBase
{
    public int? DisplayOrder { get; set; }
}
