/*
 * Hands out the importer that matches a MenuImportSources value.
 */
namespace DalleRio.Application.Menu.Import
{
    public interface IMenuImporterFactory
    {
        IMenuImporter Get(MenuImportSources importSource);
    }
}
