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
	[JsonPropertyName("sulfites")]
	public string Sulphide { get; set; }
	/// <summary>
	/// Each allergen marked CONTAINS sets its own bit; bit 0x2 is never set here. For example, egg
	/// plus soy gives 0x4 | 0x1000 = 0x1004.
	/// </summary>
	public Allergens GetAllergens()
	{
		return (Allergens)((IsContains(Celery) ? 0x1L : 0L) | (IsContains(Egg) ? 0x4L : 0L) | (IsContains(Fish) ? 0x8L : 0L) | (IsContains(Gluten) ? 0x10L : 0L) | (IsContains(Lupine) ? 0x20L : 0L) | (IsContains(MilkDairy) ? 0x40L : 0L) | (IsContains(Mollusc) ? 0x80L : 0L) | (IsContains(Mustard) ? 0x100L : 0L) | (IsContains(Nut) ? 0x200L : 0L) | (IsContains(Peanut) ? 0x400L : 0L) | (IsContains(Sesame) ? 0x800L : 0L) | (IsContains(Soy) ? 0x1000L : 0L) | (IsContains(Sulphide) ? 0x2000L : 0L));
	}
	/// <summary>
	/// Enum.Parse is case-sensitive and throws on null or unknown names. Every allergen field must
	/// hold an AllergenTypes name.
	/// </summary>
	private static bool IsContains(string allergen)
	{
		return (AllergenTypes)Enum.Parse(typeof(AllergenTypes), allergen) == AllergenTypes.CONTAINS;
	}
}
