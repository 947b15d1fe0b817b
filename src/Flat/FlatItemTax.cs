/*
 * A named tax rate, identified by Id, with its percentage.
 */
namespace DalleRio.Application.Menu.Flat;

public class FlatItemTax
{
    public Guid Id { get; set; }

    public string Name { get; set; } = null!;

    public decimal Percentage { get; set; }
}
