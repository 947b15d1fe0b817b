/*
 * JSON shape of one course, with its name, its index and the recipes it holds, bound by
 * System.Text.Json property names.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models;

public class ApicbaseCourseModel
{
	[JsonPropertyName("name")]
	public string Name { get; set; }
	[JsonPropertyName("index")]
	public int Index { get; set; }
	[JsonPropertyName("recipes")]
	public List<ApicbaseRecipeModel> ApicbaseRecipes { get; set; }
}
