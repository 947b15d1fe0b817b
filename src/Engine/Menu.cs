/*
 * Holds a menu's identifier, display name, optional description and master data as freely settable
 * properties.
 */
using DalleRio.Application.Menu.Composition;

namespace DalleRio.Application.Menu.Engine;

public class Menu
{
    public Guid Id { get; set; }

    public string Name { get; set; } = null!;

    public MenuDescription? Description { get; set; }

    public MenuMasterData MasterData { get; set; } = null!;
}
