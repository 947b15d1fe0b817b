/*
 * Origin of an imported menu; File is 1 and ExternalParty follows as 2.
 */
namespace DalleRio.Application.Menu.Import
{
    public enum MenuImportSourceTypes
    {
        File = 1,
        ExternalParty
    }
}
