/*
 * Immutable record with one name string for each of six language codes.
 */
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models
{
    public record NameTranslations(string en, string nl, string de, string fr, string es, string tr);
}
