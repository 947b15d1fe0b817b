// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Marks component classes with their ComponentTypes code; only classes can carry it, and at most
/// once each.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ComponentTypeAttribute : Attribute
{
    public ComponentTypeAttribute(ComponentTypes componentType)
    {
        ComponentType = componentType;
    }

    public ComponentTypes ComponentType { get; }
}
