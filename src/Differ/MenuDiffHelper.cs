/*
 * Copies differing named property values from source to destination and reports whether any of
 * them changed.
 */
namespace DalleRio.Application.Menu.Differ;

public class MenuDiffHelper
{
    public static MenuDiffState DiffProperties<T>(T destination, T source, params string[] propertyNames)
    {
        List<string> differPropertyNames = [];

        foreach (string propertyName in propertyNames)
        {
            object? sourcePropertyValue = source.GetPropertyValue<T, object>(propertyName);
            object? destinationPropertyValue = destination.GetPropertyValue<T, object>(propertyName);

            // A null on either side skips the property, so a null source never clears a
            // destination value. For example, a destination of 5 and a source of 6 sets the
            // destination to 6 and marks the result Modified.
            if (sourcePropertyValue is not null && destinationPropertyValue is not null && !destinationPropertyValue.Equals(sourcePropertyValue))
            {
                destination.SetPropertyValue(propertyName, sourcePropertyValue);
                differPropertyNames.Add(propertyName);
            }
        }

        if (differPropertyNames.Any())
        {
            return MenuDiffState.Modified;
        }

        return MenuDiffState.Unchanged;
    }
}
