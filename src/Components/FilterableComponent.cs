// ReSharper disable once CheckNamespace
namespace DalleRio.Application.Menu.Components;

/// <summary>
/// Base for components scoped to a sales channel and a sales area, selected through Match.
/// </summary>
public class FilterableComponent : ComponentBase
{
    public Guid? SalesChannelId { get; set; }

    public Guid? SalesAreaId { get; set; }
    
    public FilterTypes? FilterType { get; set; }

    /// <summary>
    /// A null argument is swapped for a fresh Guid, which practically never equals a stored id, so
    /// a null argument fails; a null stored id fails too. BothMustMatch and a null or unlisted
    /// FilterType behave alike: both ids must be equal, e.g. stored (A,B) matches (A,B) but not
    /// (A,null). EitherMustMatch needs only one, so stored (A,B) matches (A,X).
    /// </summary>
    public bool Match(Guid? salesChannelId, Guid? salesAreaId)
    {
        return FilterType switch
        {
            FilterTypes.BothMustMatch => SalesChannelId == (salesChannelId ?? Guid.NewGuid()) &&
                                         SalesAreaId switch
                                         {
                                             null => false,
                                             not null => SalesAreaId == (salesAreaId ?? Guid.NewGuid())
                                         },
            FilterTypes.EitherMustMatch => SalesChannelId == (salesChannelId ?? Guid.NewGuid()) ||
                                           SalesAreaId switch
                                           {
                                               null => false,
                                               not null => SalesAreaId == (salesAreaId ?? Guid.NewGuid())
                                           },
            _ => SalesChannelId == (salesChannelId ?? Guid.NewGuid()) &&
                 SalesAreaId switch
                 {
                     null => false,
                     not null => SalesAreaId == (salesAreaId ?? Guid.NewGuid())
                 }
        };
    }
}

public enum FilterTypes
{
    BothMustMatch = 1,
    EitherMustMatch = 2
}
