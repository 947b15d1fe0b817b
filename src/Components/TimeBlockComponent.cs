// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Starts with an empty list, so TimeBlockIds is null only if set to null.
/// </summary>
[ComponentType(ComponentTypes.TimeBlock)]
public class TimeBlockComponent : ComponentBase
{
    public List<Guid> TimeBlockIds { get; set; } = new();
}
