namespace DalleRio.Application.Menu.Flat;

/// <summary>
/// Represention of a single product group
/// A product group can contain sub product groups or products
/// </summary>
public class FlatProductGroup : FlatSubProductGroup
{
    public List<FlatSubProductGroup> SubProductGroups { get; init; } = null!;
}
