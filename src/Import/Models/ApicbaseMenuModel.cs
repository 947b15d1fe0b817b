/*
 * Top-level JSON shape: a list of courses, plus what ApicbaseModelBase adds.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models;

public class ApicbaseMenuModel : ApicbaseModelBase
{
	[JsonPropertyName("courses")]
	public List<ApicbaseCourseModel> Courses { get; set; }
}
