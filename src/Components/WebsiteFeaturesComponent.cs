// ReSharper disable once CheckNamespace

namespace DalleRio.Application.Menu.Components;

/// <summary>
/// WebsiteFeatures has no initializer, so it holds its type's default until set.
/// </summary>
[ComponentType(ComponentTypes.WebsiteFeatures)]
public class WebsiteFeaturesComponent : ComponentBase
{
    public WebsiteFeatures WebsiteFeatures { get; set; }
}
