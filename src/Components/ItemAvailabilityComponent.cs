// ReSharper disable once CheckNamespace
namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Scoped through FilterableComponent; a null AvailabilityType means neither Exclusively nor
/// Exclude is set.
/// </summary>
[ComponentType(ComponentTypes.ItemAvailability)]
public class ItemAvailabilityComponent : FilterableComponent
{
    public ItemAvailabilityTypes? AvailabilityType { get; set; }
}



public enum ItemAvailabilityTypes
{
    Exclusively = 1,
    Exclude = 2
}
