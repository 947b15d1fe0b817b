// ReSharper disable once CheckNamespace
namespace DalleRio.Application.Menu;

/// <summary>
/// There is no None member; Monday | Friday is 1 | 16 = 17.
/// </summary>
[Flags]
public enum Weekdays
{
    Monday = 1 << 0,
    Tuesday = 1 << 1,
    Wednesday = 1 << 2,
    Thursday = 1 << 3,
    Friday = 1 << 4,
    Saturday = 1 << 5,
    Sunday = 1 << 6
}
