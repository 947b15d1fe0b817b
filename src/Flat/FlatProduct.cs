/*
 * A menu item extended with its choice groups and display colour.
 */
namespace DalleRio.Application.Menu.Flat;

public class FlatProduct : FlatItem
{
    public List<FlatChoiceGroup> ChoiceGroups { get; set; } = null!;

    public FlatColor ProductColor { get; set; } = null!;
}
