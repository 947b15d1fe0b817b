// ReSharper disable once CheckNamespace
namespace DalleRio.Application.Menu;

/// <summary>
/// Each label owns one bit of a long, so Vegan | Halal is 256 | 1024 = 1280.
/// </summary>
[Flags]
public enum Labels : long
{
    None = 0,
    Age16Plus = 1L << 0,
    Age18Plus = 1L << 1,
    Age21Plus = 1L << 2,
    Alcohol = 1L << 3,
    Spicy1x = 1L << 4,
    Spicy2x = 1L << 5,
    Spicy3x = 1L << 6,
    Pregnant = 1L << 7,
    Vegan = 1L << 8,
    Vegetarian = 1L << 9,
    Halal = 1L << 10
}
