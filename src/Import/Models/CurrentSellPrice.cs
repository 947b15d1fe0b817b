/*
 * Immutable record pairing a price's creation text with its decimal amount.
 */
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models
{
    public record CurrentSellPrice(string created, decimal pricing);
}
