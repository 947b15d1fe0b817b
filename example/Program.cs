// A host's part: register the menu module, import a menu file, print the flat menu.
// Usage: dotnet run --project example -- <file> [Excel|RCEMenuIntegration|ApicbaseMenuIntegration]
using System.Text.Json;
using DalleRio.Application;
using DalleRio.Application.Localization;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Engine;
using DalleRio.Application.Menu.Import;
using DalleRio.Application.Utilities.Random;
using Microsoft.Extensions.DependencyInjection;

// Registers every [Binding] class found in the assembly of the engine factory and the assembly of
// the random string generator, so the importer and the engine both resolve from this one provider.
var services = new ServiceCollection()
    .AddBindings(typeof(IMenuEngineFactory).Assembly, typeof(IRandomStringGenerator).Assembly)
    .BuildServiceProvider();

// This one active tax is the only tax, and DefaultTaxId below points at it, so the two must share
// the same Guid.
var defaultTax = new Tax { Id = Guid.NewGuid(), Name = TranslationableString.For(SupportedLanguages.EN, "Low"), Percentage = 9, Active = true };
var masterData = new MenuMasterData
{
    DefaultLanguage = SupportedLanguages.EN,
    EnabledLanguages = [SupportedLanguages.EN],
    Tax = new TaxData { DefaultTaxId = defaultTax.Id, Taxes = [defaultTax] },
    SalesArea = new SalesAreaData { SalesAreas = [] },
    TimeBlockData = new TimeBlockData { TimeBlocks = [] },
    PublicIdGeneratorOptions = new PublicIdGeneratorOptions()
};
// Starts empty; the importer fills it in place, and then it is attached to the menu.
var description = new MenuDescription();

// The second argument picks the source by name, and RCEMenuIntegration is used when it is left
// out. A name that matches no source makes First throw InvalidOperationException.
var sourceName = args.Length > 1 ? args[1] : MenuImportSources.RCEMenuIntegration.Name;
var source = MenuImportSource.GetAll<MenuImportSources>().First(i => i.Name == sourceName);

// args[0] is required, because indexing throws before any import without it. The stream is
// disposed once the import has finished.
await using (var stream = File.OpenRead(args[0]))
{
    await services.GetRequiredService<IMenuImporterFactory>().Get(source).ImportAsync(stream, masterData, description);
}

var menu = new Menu { Id = Guid.NewGuid(), Name = Path.GetFileNameWithoutExtension(args[0]), Description = description, MasterData = masterData };
var engine = services.GetRequiredService<IMenuEngineFactory>().Create(menu, SupportedLanguages.EN, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());

Console.WriteLine(JsonSerializer.Serialize(engine.GenerateMenu(), new JsonSerializerOptions { WriteIndented = true }));
