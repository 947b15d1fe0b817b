/*
 * Holds four independent boolean flags, each false unless it is set.
 */
namespace DalleRio.Application.Menu
{
	public class WebsiteFeatures
	{
		public bool ShowOnShoppingCart { get; set; }
		public bool ShowOnCheckoutPage { get; set; }
		public bool ShowOnContactPage { get; set; }
		public bool ShowIfNotAddedToCart { get; set; }
	}
}
