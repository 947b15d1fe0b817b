/*
 * Holds the tax id and price resolved for one item.
 */
using System;

namespace DalleRio.Application.Menu
{
	public record PricingInformation( Guid TaxId, decimal Price ) { }
}
