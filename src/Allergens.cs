// ReSharper disable once CheckNamespace
namespace DalleRio.Application.Menu;

/// <summary>
/// Each allergen owns one bit of a 64-bit value, so a dish's set combines with bitwise OR, e.g. Egg
/// | Milk is 4 | 64 = 68.
/// </summary>
[Flags]
public enum Allergens : long
{
    None = 0,
    Celery = 1L << 0,
    Crustaceans = 1L << 1,
    Egg = 1L << 2,
    Fish = 1L << 3,
    Gluten = 1L << 4,
    Lupin = 1L << 5,
    Milk = 1L << 6,
    Molluscs = 1L << 7,
    Mustard = 1L << 8,
    Nuts = 1L << 9,
    Peanuts = 1L << 10,
    Sesame = 1L << 11,
    Soya = 1L << 12,
    Sulphite = 1L << 13
}
