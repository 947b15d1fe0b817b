/*
 * An optionally named time window whose start and end may each be absent.
 */
namespace DalleRio.Application.Menu.Flat;

public class FlatTimeBlock
{
    public Guid Id { get; set; }

    public string? Name { get; set; }

    public TimeSpan? StartTime { get; set; }

    public TimeSpan? EndTime { get; set; }
}
