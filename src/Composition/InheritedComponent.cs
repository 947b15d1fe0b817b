/*
 * Pairs a component of type T with its collection.
 */
namespace DalleRio.Application.Menu.Composition;

public record InheritedComponent<T>
{
    public required Collection Collection { get; set; }

    public required T Component { get; set; }
}
