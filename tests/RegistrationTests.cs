/*
 * Builds the same provider as the Services helper and checks that the engine factory, diff engine
 * and public-id generator resolve. It also checks that, for each import source, the importer
 * factory returns an importer that reports that source.
 */
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Differ;
using DalleRio.Application.Menu.Engine;
using DalleRio.Application.Menu.Import;
using Microsoft.Extensions.DependencyInjection;

namespace DalleRio.Application.Menu.Tests;

public class RegistrationTests
{
    [Fact]
    public void Registration_resolves_every_service_and_an_importer_for_each_source()
    {
        var services = Services.Create();

        Assert.NotNull(services.GetRequiredService<IMenuEngineFactory>());
        Assert.NotNull(services.GetRequiredService<IMenuDiffEngine>());
        Assert.NotNull(services.GetRequiredService<IPublicIdGenerator>());
        var factory = services.GetRequiredService<IMenuImporterFactory>();
        foreach (var source in MenuImportSources.ToList())
        {
            // An importer registered under the wrong source would fail this check.
            Assert.Equal(source, factory.Get(source).ImportSource);
        }
    }
}
