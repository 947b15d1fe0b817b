/*
 * A product group level holding its products, display order, styling, kitchen printing flag, time
 * blocks and disabled or deleted state.
 */
namespace DalleRio.Application.Menu.Flat;

public class FlatSubProductGroup
{
    public Guid Id { get; set; }

    public string Name { get; init; } = null!;

    public string? Description { get; init; }

    public int DisplayOrder { get; init; }

    public List<FlatProduct> Products { get; init; } = null!;

    /// <summary>
    /// Unlike the lists here, defaults to a new colour instead of null.
    /// </summary>
    public FlatColor GroupColor { get; set; } = new FlatColor();

    public FlatImage? Image { get; set; }

    public bool PrintIndividualKitchenReceipt { get; set; }

    public bool IsDisabled { get; set; }

    public bool IsDeleted { get; set; }

    public List<FlatTimeBlock> TimeBlocks { get; set; } = null!;
}
