/*
 * States a menu diff entry can take; numbering starts at 1, so the default 0 matches no state.
 */
namespace DalleRio.Application.Menu.Differ
{
    public enum MenuDiffState
    {
        Unchanged = 1,
        Modified = 2,
        Deleted = 3,
        Added = 4,
        Disabled = 5
    }
}
