/*
 * One discount entry: an amount, an optional percentage, a value and a new-entry flag.
 */
namespace DalleRio.Application.Menu.Flat;

public class FlatItemDiscount
{
    public Guid Id { get; set; }

    public decimal Discount { get; set; }

    public decimal? Percentage { get; set; }

    public decimal Value { get; set; }

    public bool IsNew { get; set; }
}
