/*
 * Base type for imported response models, holding the JSON "error" text and an HTTP status code.
 */
using System.Net;
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models;

public class ApicbaseModelBase
{
	[JsonPropertyName("error")]
	public string ErrorMessage { get; set; }
	public HttpStatusCode StatusCode { get; set; }
}
