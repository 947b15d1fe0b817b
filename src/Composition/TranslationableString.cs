/*
 * Stores one string per SupportedLanguages value and merges or demerges against another instance
 * in the same way components do. Merge lets the other's translations win; Demerge strips
 * translations equal to the other's and returns null when none remain. GetTranslation tries the
 * requested language, then the default, then any stored entry, and uses English for a language
 * argument that is null.
 */
using DalleRio.Application.Localization;

namespace DalleRio.Application.Menu.Composition;

public class TranslationableString
{
    public Dictionary<SupportedLanguages, string> Translations { get; set; } = new();

    public string? this[SupportedLanguages language]
    {
        // A missing language yields an empty string rather than null.
        get => Translations.GetValueOrDefault(language, string.Empty);
        set => Translations[language] = value;
    }

    public static TranslationableString For(SupportedLanguages language, string value) => new TranslationableString().Set(language, value);

    internal void Merge(TranslationableString other)
    {
        if (other.IsNull())
        {
            return;
        }
        
        foreach (var kvp in other.Translations.NullAsEnumerable().ToList())
        {
            if (!Translations.ContainsKey(kvp.Key))
            {
                Translations.Add(kvp.Key, kvp.Value);
            }
            else if (Translations[kvp.Key] != kvp.Value)
            {
                Translations[kvp.Key] = kvp.Value;
            }
        }
    }
    
    internal TranslationableString? Demerge(TranslationableString? other)
    {
        if (other.IsNull())
        {
            return this;
        }
        
        // ToList takes a snapshot of the pairs, so entries can be removed while looping.
        foreach (var kvp in Translations.NullAsEnumerable().ToList())
        {
            if (other.Translations.ContainsKey(kvp.Key) && other.Translations[kvp.Key] == kvp.Value)
            {
                Translations.Remove(kvp.Key);
            }
        }

        return Translations.IsEmpty() ? null : this;
    }
}

public static class TranslationableStringExtensionMethods
{
    /// <summary>
    /// Example: with English requested and as default but only one other language stored, the
    /// FirstOrDefault step returns that entry's text.
    /// </summary>
    public static string GetTranslation(this TranslationableString? translationableString, SupportedLanguages? requestedLanguage, SupportedLanguages? defaultLanguage) =>
        translationableString.IsNull() || translationableString.Translations.IsNullOrEmpty()
            ? string.Empty
            : translationableString.Translations.GetValueOrDefault(requestedLanguage ?? SupportedLanguages.English)
              ?? translationableString.Translations.GetValueOrDefault(defaultLanguage ?? SupportedLanguages.English)
              ?? translationableString.Translations.FirstOrDefault().Value
              ?? string.Empty;
}

public static class TranslationableStringExtensions
{
    /// <summary>
    /// Returns the same instance so calls chain, as For relies on.
    /// </summary>
    public static TranslationableString Set(this TranslationableString translationableString, SupportedLanguages language, string value)
    {
        translationableString.Translations[language] = value;

        return translationableString;
    }
}
