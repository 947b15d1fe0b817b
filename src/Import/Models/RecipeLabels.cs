/*
 * Maps four boolean JSON labels onto one combined Labels flag value.
 */
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models;

public class RecipeLabels
{
	[JsonPropertyName("alcohol")]
	public bool Alcohol { get; set; }
	[JsonPropertyName("vegan")]
	public bool Vegan { get; set; }
	[JsonPropertyName("halal")]
	public bool Halal { get; set; }
	[JsonPropertyName("vegetarian")]
	public bool Vegetarian { get; set; }
	/// <summary>
	/// Each true field ORs in its flag, and all false gives Labels.None. For example, Vegan and
	/// Vegetarian true gives Labels.Vegan | Labels.Vegetarian.
	/// </summary>
	public Labels GetLabels()
	{
		return (Alcohol ? Labels.Alcohol : Labels.None) | (Vegan ? Labels.Vegan : Labels.None) | (Vegetarian ? Labels.Vegetarian : Labels.None) | (Halal ? Labels.Halal : Labels.None);
	}
}
