/*
 * Holds the current and target menus for a diff, each as a description paired with its master
 * data.
 */
using DalleRio.Application.Menu.Composition;

namespace DalleRio.Application.Menu.Differ;

public class MenuDiffContext
{
    public MenuDiffContextMenu Current { get; init; }
    public MenuDiffContextMenu Target { get; init; }
}

public class MenuDiffContextMenu
{
    public MenuDescription Description { get; init; }
    public MenuMasterData MasterData { get; init; }
}
