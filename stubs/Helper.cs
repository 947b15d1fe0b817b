// Stand-in for the host application's helper extensions, which can't be had: only the members
// that the menu module calls, written from what its callers need.
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Newtonsoft.Json;

namespace DalleRio.Common.Helper;

public static class ObjectExtensions
{
    public static bool IsNull<T>([NotNullWhen(false)] this T? obj) => obj is null;

    public static bool IsNotNull<T>([NotNullWhen(true)] this T? obj) => obj is not null;

    public static bool Not(this bool value) => !value;

    public static bool NullAsFalse(this bool? value) => value ?? false;

    /// <summary>
    /// Default when the object is null, else what the selector makes of it.
    /// </summary>
    public static TResult? NotNullAs<T, TResult>(this T? obj, Func<T, TResult> selector) => obj is null ? default : selector(obj);

    public static List<T> AsList<T>(this T item) => new() { item };

    public static string ToJson(this object obj, Formatting formatting = Formatting.None) => JsonConvert.SerializeObject(obj, formatting);

    /// <summary>
    /// Reference types and Nullable&lt;T&gt; can hold null.
    /// </summary>
    public static bool IsNullable(this Type type) => !type.IsValueType || Nullable.GetUnderlyingType(type) is not null;

    public static TValue? GetPropertyValue<T, TValue>(this T obj, string propertyName) => (TValue?)obj!.GetType().GetProperty(propertyName)!.GetValue(obj);

    public static void SetPropertyValue<T>(this T obj, string propertyName, object? value) => obj!.GetType().GetProperty(propertyName)!.SetValue(obj, value);

    public static void SetPropertyValueAsNull<T>(this T obj, string propertyName) => obj.SetPropertyValue(propertyName, null);

    /// <summary>
    /// Runs the action for each public property whose type is a T. By default (recursive) the walk
    /// goes on into property values and into the elements of lists, each object once; with recursive
    /// false it stays on the object's own properties.
    /// </summary>
    public static void ForEachProperty<T>(this object obj, Action<PropertyInteractor<T>> action, bool recursive = true)
        => ForEachProperty(obj, action, recursive, new HashSet<object>(ReferenceEqualityComparer.Instance));

    private static void ForEachProperty<T>(object? obj, Action<PropertyInteractor<T>> action, bool recursive, HashSet<object> visited)
    {
        if (obj is null or string || obj.GetType().IsValueType || !visited.Add(obj))
        {
            return;
        }

        if (obj is IEnumerable enumerable)
        {
            if (recursive)
            {
                foreach (var element in enumerable.Cast<object>().ToList())
                {
                    ForEachProperty(element, action, recursive, visited);
                }
            }

            return;
        }

        foreach (var property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(i => i.CanRead && i.GetIndexParameters().Length == 0))
        {
            if (property.CanWrite && typeof(T).IsAssignableFrom(property.PropertyType))
            {
                action(new PropertyInteractor<T>(obj, property));
            }

            if (recursive)
            {
                ForEachProperty(property.GetValue(obj), action, recursive, visited);
            }
        }
    }
}

/// <summary>
/// Reads and writes one property of one object.
/// </summary>
public class PropertyInteractor<T>
{
    private readonly object _obj;
    private readonly PropertyInfo _property;

    public PropertyInteractor(object obj, PropertyInfo property)
    {
        _obj = obj;
        _property = property;
    }

    public T? GetValue() => (T?)_property.GetValue(_obj);

    public void SetValue(T? value) => _property.SetValue(_obj, value);
}

public static class EnumerableExtensions
{
    public static IEnumerable<T> NullAsEnumerable<T>(this IEnumerable<T>? source) => source ?? Enumerable.Empty<T>();

    public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Any();

    /// <summary>
    /// For sequences and strings alike: null or without elements.
    /// </summary>
    public static bool IsNullOrEmpty<T>([NotNullWhen(false)] this IEnumerable<T>? source) => source is null || !source.Any();

    public static bool IsNotNullOrEmpty<T>([NotNullWhen(true)] this IEnumerable<T>? source) => !source.IsNullOrEmpty();

    public static bool IsNullOrWhiteSpace([NotNullWhen(false)] this string? value) => string.IsNullOrWhiteSpace(value);

    public static bool IsNotNullOrWhiteSpace([NotNullWhen(true)] this string? value) => !string.IsNullOrWhiteSpace(value);

    /// <summary>
    /// A list of the elements, or null when there are none.
    /// </summary>
    public static List<T>? AnyAsListOrNull<T>(this IEnumerable<T>? source)
    {
        var list = source?.ToList();

        return list is { Count: > 0 } ? list : null;
    }

    /// <summary>
    /// Computes the result from the whole sequence at once and hands the sequence on.
    /// </summary>
    public static IEnumerable<T> Out<T, TResult>(this IEnumerable<T> source, Func<IEnumerable<T>, TResult> func, out TResult result)
    {
        var list = source.ToList();
        result = func(list);

        return list;
    }

    /// <summary>
    /// The selected sequence when the condition on the whole sequence holds, else null.
    /// </summary>
    public static IEnumerable<TResult>? SelectIf<T, TResult>(this IEnumerable<T> source, Func<IEnumerable<T>, bool> condition, Func<T, TResult> selector)
        => condition(source) ? source.Select(selector) : null;

    public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
        => condition ? source.Where(predicate) : source;

    /// <summary>
    /// Bitwise or of the flag values; zero for none.
    /// </summary>
    public static T MergeFlags<T>(this IEnumerable<T> flags) where T : struct, Enum
        => (T)Enum.ToObject(typeof(T), flags.Aggregate(0L, (merged, flag) => merged | Convert.ToInt64(flag)));
}
