// ReSharper disable once CheckNamespace
namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Codes recorded by the ComponentType attribute on each component class, backed by long. The
/// negative codes sit apart from the positive ones, and Unknown is zero, so it is what an unset
/// field of this type holds.
/// </summary>
public enum ComponentTypes : long
{
    NonPersistedMetadata = -2,
    Ignore = -1,
    Unknown = 0,
    ChoiceGroup = 1,
    Presentation = 2,
    Metadata = 3,
    PriceModifier = 4,
    DisplayOrder = 5,
    ItemAvailability = 6,
    Allergens = 7,
    Labels = 8,
    KitchenStations = 9,
    SoldOut = 10,
    PrintLabel = 11,
    Image = 12,
    WebsiteFeatures = 13,
    ProductGroupColors = 14,
    KitchenReceiptText = 15,
    CookingTime = 16,
    PurchasePrice = 17,
    Deposit = 18,
    AdjustablePrice = 19,
    DigitalProduct = 20,
    GiftCardProduct = 21,
    Weekdays = 22,
    GroupOnReceipt = 23,
    PrintIndividualKitchenReceipt = 24,
    TimeBlock = 25
}
