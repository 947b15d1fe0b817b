/*
 * A flattened menu for one sales channel and sales area of a product line, listing its top-level
 * product groups.
 */
namespace DalleRio.Application.Menu.Flat;

/// <summary>
/// Flattened menu representation
/// </summary>
public class FlatMenu
{
    public Guid Id { get; init; }

    public Guid SalesChannelId { get; init; }

    public Guid SalesAreaId { get; init; }

    public Guid ProductLineId { get; init; }

    public string Name { get; init; } = null!;

    public List<FlatProductGroup> ProductGroups { get; set; } = null!;
}
