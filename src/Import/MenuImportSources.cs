/*
 * Defines import sources as a closed set of named instances rather than an enum, with equality,
 * hashing and ordering all based on the name, and MenuImportSources holding the three known
 * sources as static fields.
 */
namespace DalleRio.Application.Menu.Import;

public abstract class MenuImportSource : IComparable
{
    public string Name { get; private set; }

    public MenuImportSourceTypes Type { get; set; }

    protected MenuImportSource(string name, MenuImportSourceTypes type)
    {
        Name = name;
        Type = type;
    }

    public override string ToString() => Name;

    public string ToFullyQualifiedName()
    {
        Type type = GetType();

        // For Excel this gives "DalleRio.Application.Menu.Import.MenuImportSources.Excel".
        return $"{type.Namespace}.{type.Name}.{Name}";
    }

    /// <summary>
    /// Reflects over the public static fields declared on T itself, so for MenuImportSources it
    /// yields the three source instances.
    /// </summary>
    public static IEnumerable<T> GetAll<T>() where T : MenuImportSource
        => typeof (T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly)
            .Select(f => f.GetValue (null)).Cast<T>();

    public override bool Equals(object obj)
    {
        if (obj is not MenuImportSource otherValue)
        {
            return false;
        }

        // Two sources are equal only when their runtime types match and their names are equal; the
        // Type category is not compared.
        bool typeMatches = GetType().Equals(obj.GetType());
        bool valueMatches = Name.Equals(otherValue.Name);
        return typeMatches && valueMatches;
    }

    public int CompareTo(object other) => Name.CompareTo(((MenuImportSource)other).Name);

    public override int GetHashCode() => Name.GetHashCode();

    public static bool operator ==(MenuImportSource n1, MenuImportSource n2) => n1.Equals(n2);

    public static bool operator !=(MenuImportSource n1, MenuImportSource n2) => !(n1 == n2);
}

public class MenuImportSources : MenuImportSource
{
    public static MenuImportSources Excel = new MenuImportSources ("Excel", MenuImportSourceTypes.File);
    public static MenuImportSources RCEMenuIntegration = new MenuImportSources ("RCEMenuIntegration", MenuImportSourceTypes.ExternalParty);
    public static MenuImportSources ApicbaseMenuIntegration = new MenuImportSources ("ApicbaseMenuIntegration", MenuImportSourceTypes.ExternalParty);

    public MenuImportSources(string name, MenuImportSourceTypes type) : base(name, type)
    {
    }

    /// <summary>
    /// Returns the same instances as the static fields, in a fixed order.
    /// </summary>
    public static IEnumerable<MenuImportSources> ToList()
    {
        return new[] { Excel, RCEMenuIntegration, ApicbaseMenuIntegration };
    }
}
