/*
 * Record of a sell price with its creation text and the user who set it.
 */
using System.Text.Json.Serialization;

namespace DalleRio.Application.Menu.Import.Models
{
    public record SellPrice(string created, decimal pricing, long user_pk, string username);
}
