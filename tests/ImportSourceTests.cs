/*
 * Checks MenuImportSources as a named enumeration: the three known sources in declaration order,
 * equality and ordering by name alone whatever the source type, and an ArgumentException from the
 * importer factory for a source it has no importer for.
 */
using DalleRio.Application.Menu.Import;

namespace DalleRio.Application.Menu.Tests;

public class ImportSourceTests
{
    [Fact]
    public void Import_sources_list_compare_by_name_and_an_unserved_one_is_refused()
    {
        Assert.Equal(["Excel", "RCEMenuIntegration", "ApicbaseMenuIntegration"], MenuImportSource.GetAll<MenuImportSources>().Select(i => i.Name));
        Assert.Equal(MenuImportSource.GetAll<MenuImportSources>(), MenuImportSources.ToList());
        Assert.True(new MenuImportSources("Excel", MenuImportSourceTypes.File) == MenuImportSources.Excel);
        Assert.True(MenuImportSources.Excel != MenuImportSources.RCEMenuIntegration);
        Assert.True(MenuImportSources.Excel.CompareTo(MenuImportSources.RCEMenuIntegration) < 0);
        // The same name with a different source type still compares as 0.
        Assert.Equal(0, MenuImportSources.Excel.CompareTo(new MenuImportSources("Excel", MenuImportSourceTypes.ExternalParty)));

        var factory = Services.Get<IMenuImporterFactory>();
        Assert.Throws<ArgumentException>(() => factory.Get(new MenuImportSources("Csv", MenuImportSourceTypes.File)));
    }
}
