/*
 * Distinguishes the two kinds of menu item: products and choices.
 */
namespace DalleRio.Application.Menu.Composition
{
    public enum ItemTypes
    {
        Product,
        Choice
    }
}
