/*
 * Holds a price with tax and time-block ids, scoped to a sales channel and area through
 * FilterableComponent.
 */
using System.Text.Json;

// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

[ComponentType(ComponentTypes.PriceModifier)]
public class PriceModifierComponent : FilterableComponent
{
    public Guid? TaxId { get; set; }

    public decimal? Price { get; set; }
    
    public Guid? TimeBlockId { get; set; }
}
