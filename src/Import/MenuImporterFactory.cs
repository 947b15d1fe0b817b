/*
 * Selects, from all registered importers, the first whose ImportSource equals the requested source
 * by type and name, throwing ArgumentException when none does.
 */
namespace DalleRio.Application.Menu.Import;

[Binding(typeof(IMenuImporterFactory))]
public class MenuImporterFactory : IMenuImporterFactory
{
    readonly IEnumerable<IMenuImporter> _menuImporters;

    public MenuImporterFactory(IEnumerable<IMenuImporter> menuImporters)
    {
        _menuImporters = menuImporters;
    }

    public IMenuImporter Get(MenuImportSources importSource)
    {
        return _menuImporters.FirstOrDefault (i => i.ImportSource == importSource)
            ?? throw new ArgumentException ("Unsupported import file type");
    }
}
