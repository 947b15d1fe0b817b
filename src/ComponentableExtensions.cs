/*
 * Reads optional components off a Componentable and returns a caller-supplied default when the
 * component, or the value read from it, is absent. The five image getters all read the same
 * ImageComponent. Pricing looks up a PriceModifierComponent scoped to a sales channel and area.
 * Availability combines every ItemAvailabilityComponent the menu description finds recursively for
 * the item.
 */
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Composition;
using System;
using System.Linq;

namespace DalleRio.Application.Menu
{
	public static class ComponentableExtensions
	{
		/// <summary>
		/// With int.MaxValue as the fallback, items without a DisplayOrderComponent come last in an
		/// ascending sort.
		/// </summary>
		public static int GetDisplayOrder( this Componentable componentable )
			=> componentable.GetDisplayOrder( int.MaxValue );

		public static int GetDisplayOrder( this Componentable componentable, int defaultValue )
			=> componentable.GetComponent<DisplayOrderComponent>()?.DisplayOrder ?? defaultValue;

		public static string GetImageSource( this Componentable componentable, string defaultValue )
			=> componentable.GetComponent<ImageComponent>()?.ImageSource ?? defaultValue;

		public static string GetImageFilePath( this Componentable componentable, string defaultValue )
			=> componentable.GetComponent<ImageComponent>()?.FilePath ?? defaultValue;

		public static string GetImageFolderPath( this Componentable componentable, string defaultValue )
			=> componentable.GetComponent<ImageComponent>()?.FolderPath ?? defaultValue;

		public static string GetImageDataBase64( this Componentable componentable, string defaultValue )
			=> componentable.GetComponent<ImageComponent>()?.Data ?? defaultValue;

		/// <summary>
		/// A missing component makes the conditional access yield null, so defaultValue is returned
		/// instead of an id string.
		/// </summary>
		public static string GetImageId( this Componentable componentable, string defaultValue )
			=> componentable.GetComponent<ImageComponent>()?.Id.ToString() ?? defaultValue;

		public static PricingInformation GetPricingInformation( this Componentable componentable, Guid defaultTaxId, decimal defaultPrice, Guid salesChannelId, Guid salesAreaId )
		{
			var priceModifier = componentable.GetComponent<PriceModifierComponent>( salesChannelId, salesAreaId );

			// When no modifier matches the channel and area, both the tax id and the price come
			// from the defaults.
			return new PricingInformation( priceModifier?.TaxId ?? defaultTaxId, priceModifier?.Price ?? defaultPrice );
		}

		public static bool IsAvailable( this Componentable componentable, MenuDescription menuDescription, Guid salesChannelId, Guid salesAreaId )
		{
			// A null item counts as available.
			if( componentable.IsNull() )
				return true;

			var isAvailable = true;

			var availabilityComponents = menuDescription.GetComponentsRecursive<ItemAvailabilityComponent>( componentable );

			if( availabilityComponents.Any() )
			{
				// Components exist but may all target other channels or areas; one Exclusively
				// component among them then makes the item unavailable here, because it is
				// exclusive to somewhere else.
				isAvailable = !availabilityComponents.Any( i => i.AvailabilityType == ItemAvailabilityTypes.Exclusively );

				var filteredAvailabilityComponents = availabilityComponents.Where( i => i.Match( salesChannelId, salesAreaId ) ).ToList();
				if( filteredAvailabilityComponents.Any() )
				{
					// An Exclusively match wins over any Exclude match. Example: the only
					// component is Exclusively for channel A; querying channel B leaves the filter
					// empty, so the result is false, and querying A gives true. The only component
					// is Exclude for A: querying A gives false, and querying B gives true.
					isAvailable = filteredAvailabilityComponents.Any( i => i.AvailabilityType == ItemAvailabilityTypes.Exclusively ) || filteredAvailabilityComponents.All( i => i.AvailabilityType != ItemAvailabilityTypes.Exclude );
				}
			}

			return isAvailable;
		}
	}
}
