/*
 * Tax lookups fall back to the engine's default tax when GetTax returns null.
 */
using DalleRio.Application.Menu.Composition;
using System;

namespace DalleRio.Application.Menu.Engine;

public static class MenuEngineExtensions
{
    public static decimal GetTaxPercentage(this IMenuEngine engine, Guid taxId)
    {
        // The percentage falls to 0 when the default tax has no percentage.
        return engine.GetTax(taxId)?.Percentage ?? engine.DefaultTax.Percentage ?? 0;
    }

    public static string GetTaxName(this IMenuEngine engine, Guid taxId)
    {
        return (engine.GetTax(taxId)?.Name ?? engine.DefaultTax.Name).GetTranslation(engine.Language, engine.BackupLanguage);
    }
}
