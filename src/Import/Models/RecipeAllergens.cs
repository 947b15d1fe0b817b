/*
 * Reads a status string for each allergen from JSON and folds them into one Allergens flag value.
 * GetAllergens sends each field through IsContains and ORs in the matching flag. A field whose
 * status is anything other than CONTAINS adds Allergens.None.
 */
using System;
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models;

public class RecipeAllergens
{
	[JsonPropertyName("celery")]
	public string Celery { get; set; }
	[JsonPropertyName("egg")]
	public string Egg { get; set; }
	[JsonPropertyName("fish")]
	public string Fish { get; set; }
	[JsonPropertyName("gluten")]
	public string Gluten { get; set; }
	[JsonPropertyName("lupine")]
	public string Lupine { get; set; }
	[JsonPropertyName("milk_dairy")]
	public string MilkDairy { get; set; }
	[JsonPropertyName("mollusc")]
	public string Mollusc { get; set; }
	[JsonPropertyName("mustard")]
	public string Mustard { get; set; }
	[JsonPropertyName("nut")]
	public string Nut { get; set; }
	[JsonPropertyName("peanut")]
	public string Peanut { get; set; }
	[JsonPropertyName("sesame")]
	public string Sesame { get; set; }
	[JsonPropertyName("soy")]
	public string Soy { get; set; }
	/// <summary>
	/// The JSON key is "sulfites", while the property and the flag use the Sulphite spelling.
	/// </summary>
	[JsonPropertyName("sulfites")]
	public string Sulphite { get; set; }
	/// <summary>
	/// Example: Egg and Nut set to "CONTAINS" and every other field naming a different member gives
	/// Allergens.Egg | Allergens.Nuts. Several field and flag names differ: Lupine maps to Lupin,
	/// MilkDairy to Milk, Soy to Soya and Nut to Nuts.
	/// </summary>
	public Allergens GetAllergens()
	{
		return (IsContains(Celery) ? Allergens.Celery : Allergens.None) | (IsContains(Egg) ? Allergens.Egg : Allergens.None) | (IsContains(Fish) ? Allergens.Fish : Allergens.None) | (IsContains(Gluten) ? Allergens.Gluten : Allergens.None) | (IsContains(Lupine) ? Allergens.Lupin : Allergens.None) | (IsContains(MilkDairy) ? Allergens.Milk : Allergens.None) | (IsContains(Mollusc) ? Allergens.Molluscs : Allergens.None) | (IsContains(Mustard) ? Allergens.Mustard : Allergens.None) | (IsContains(Nut) ? Allergens.Nuts : Allergens.None) | (IsContains(Peanut) ? Allergens.Peanuts : Allergens.None) | (IsContains(Sesame) ? Allergens.Sesame : Allergens.None) | (IsContains(Soy) ? Allergens.Soya : Allergens.None) | (IsContains(Sulphite) ? Allergens.Sulphite : Allergens.None);
	}
	/// <summary>
	/// Enum.Parse is case-sensitive and throws on null or on a string naming no AllergenTypes
	/// member. So all thirteen fields must hold a valid member name before GetAllergens is called.
	/// </summary>
	private static bool IsContains(string allergen)
	{
		return Enum.Parse<AllergenTypes>(allergen) == AllergenTypes.CONTAINS;
	}
}
