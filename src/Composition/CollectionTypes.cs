/*
 * Names the kinds of collection group used in menu composition.
 */
namespace DalleRio.Application.Menu.Composition
{
    public enum CollectionTypes
    {
        CollectionGroup,
        ProductGroup,
        ChoiceGroup,
        SubProductGroup,
        MenuGroup
    }
}
