/*
 * A kitchen station reduced to an init-only identifier and name.
 */
namespace DalleRio.Application.Menu.Flat;

public class FlatKitchenStation
{
    public Guid Id { get; init; }

    public string Name { get; init; } = null!;
}
