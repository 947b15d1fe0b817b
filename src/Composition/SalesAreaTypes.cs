/*
 * Kinds of sales area, with None as the default zero value.
 */
namespace DalleRio.Application.Menu.Composition
{
    public enum SalesAreaTypes
    {
        None,
        Takeaway,
        Delivery,
        EatIn,
        Restaurant,
        ExternalDelivery
    }
}
