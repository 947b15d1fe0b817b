using DalleRio.Application.Menu.Engine;
using DalleRio.Application.Utilities.Random;
using Microsoft.Extensions.DependencyInjection;

namespace DalleRio.Application.Menu.Tests;

/// <summary>
/// Services registered as a host registers them: one scan of the module and the stubs.
/// </summary>
public static class Services
{
    public static IServiceProvider Create() => new ServiceCollection()
        .AddBindings(typeof(IMenuEngineFactory).Assembly, typeof(IRandomStringGenerator).Assembly)
        .BuildServiceProvider();

    public static T Get<T>() where T : notnull => Create().GetRequiredService<T>();
}
