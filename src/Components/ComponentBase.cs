// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Each component gets a fresh Id on creation; merging relies on equal Ids across menus.
/// </summary>
public abstract class ComponentBase :  IComponent
{
    public Guid Id { get; set; } = Guid.NewGuid();
}
