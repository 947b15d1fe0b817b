using DalleRio.Application.Menu.Composition;

namespace DalleRio.Application.Menu.Engine;

/// <summary>
/// Represents a menu without any further information like versions or relations to other entities
/// </summary>
/// <seealso cref="Menu" />
public class BasicMenu
{
    public Guid Id { get; set; }

    public Guid ProductLineId { get; set; }

    public Guid SalesChannelId { get; set; }

    public string Name { get; set; } = null!;

    public MenuMasterData MasterData { get; set; } = null!;
}
