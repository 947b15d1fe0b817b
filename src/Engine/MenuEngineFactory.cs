/*
 * Registered as a singleton, yet it builds a new MenuEngine on every Create call from the given
 * arguments.
 */
using DalleRio.Application.Localization;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace DalleRio.Application.Menu.Engine;

[Binding(typeof(IMenuEngineFactory), Lifetime = ServiceLifetime.Singleton)]
internal class MenuEngineFactory : IMenuEngineFactory
{
    public IMenuEngine Create(Menu menu, SupportedLanguages preferredLanguage, Guid salesChannelId, Guid salesAreaId, Guid productLineId)
    {
        return new MenuEngine(menu, preferredLanguage, salesChannelId, salesAreaId, productLineId);
    }
}
