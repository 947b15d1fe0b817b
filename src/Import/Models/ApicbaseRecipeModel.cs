/*
 * JSON shape of one recipe as System.Text.Json reads it: ids, names and category fields as
 * strings, with price, image, allergens, labels and translations as nested objects.
 */
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models;

public class ApicbaseRecipeModel
{
	[JsonPropertyName("id")]
	public string Id { get; set; }
	[JsonPropertyName("name")]
	public string Name { get; set; }
	[JsonPropertyName("description")]
	public string Description { get; set; }
	[JsonPropertyName("category")]
	public string Category { get; set; }
	/// <summary>
	/// Mapped from the key sub_type; the importer tests expect it to form the second level of
	/// grouping below the category.
	/// </summary>
	[JsonPropertyName("sub_type")]
	public string SubCategory { get; set; }
	[JsonPropertyName("recipe_class")]
	public string RecipeClass { get; set; }
	[JsonPropertyName("current_sell_price")]
	public CurrentSellPrice CurrentSellPrice { get; set; }
	/// <summary>
	/// Arrives as a string such as "21" or "5.5"; the tests expect it to be read with a decimal
	/// point under any culture.
	/// </summary>
	[JsonPropertyName("tax")]
	public string Tax { get; set; }
	[JsonPropertyName("main_image")]
	public MainImage MainImage { get; set; }
	[JsonPropertyName("recipe_allergens")]
	public RecipeAllergens RecipeAllergens { get; set; }
	[JsonPropertyName("recipe_labels")]
	public RecipeLabels RecipeLabels { get; set; }
	[JsonPropertyName("name_translations")]
	public NameTranslations NameTranslations { get; set; }
}
