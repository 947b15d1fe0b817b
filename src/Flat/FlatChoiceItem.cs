/*
 * Inherits every member from FlatItem and declares no members of its own.
 */
#nullable disable
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Import.Models;

namespace DalleRio.Application.Menu.Flat
{
    public class FlatChoiceItem : FlatItem
    {
    }
}
