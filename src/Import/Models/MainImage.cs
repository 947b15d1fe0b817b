/*
 * Immutable record holding a single full image URL string.
 */
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models
{
    public record MainImage(string full_image_url);
}
