/*
 * Describes one sellable menu entry in flattened form: identity, price and deposit, tax,
 * discounts, labels and allergens, printing flags, availability by weekday and time block, and
 * deleted or disabled state. Identity, name, price and display order are init-only, while tax,
 * stock, display and availability fields stay settable after construction.
 */
namespace DalleRio.Application.Menu.Flat;

public class FlatItem
{
    public Guid Id { get; init; }

    public string PublicId { get; init; } = null!;

    public string Name { get; init; } = null!;

    public string? Description { get; init; }

    public FlatItemTax Tax { get; set; } = null!;

    public decimal Price { get; init; }

    public bool PrintLabel { get; init; }

    public int DisplayOrder { get; init; }
    
    public int SelectedQuantity { get; set; }
    
    public FlatImage? Image { get; set; }

    public bool SoldOut { get; set; }

    public Allergens Allergens { get; set; }

    public Labels Labels { get; set; }

    public string? QuickProductCode { get; set; }

    public decimal Deposit { get; set; }

    public string? KitchenReceiptText { get; set; }

    public bool IsDigital { get; set; }

    public bool IsGiftCard { get; set; }

    /// <summary>
    /// Starts as null despite the non-nullable type, so whoever builds an item must assign it
    /// before it is read.
    /// </summary>
    public List<FlatItemDiscount> Discounts { get; set; } = null!;

    public WebsiteFeatures WebsiteFeatures { get; set; } = null!;

    public Weekdays Weekdays { get; set; }

    public bool GroupOnReceipt { get; set; }

    public bool PrintIndividualKitchenReceipt { get; set; }

    public bool IsDeleted { get; set; }

    public bool IsDisabled { get; set; }

    public List<FlatTimeBlock> TimeBlocks { get; set; } = null!;
}
