// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// A null Allergens means no value set, which differs from Allergens.None, an explicit empty set.
/// </summary>
[ComponentType(ComponentTypes.Allergens)]
public class AllergensComponent : ComponentBase
{
    public Allergens? Allergens { get; set; } = null;
}
