/*
 * Adds a translatable Name to the Identifiable base for derived types.
 */
namespace DalleRio.Application.Menu.Composition
{
    public abstract class NamedIdentifiable : Identifiable
    {
        public TranslationableString Name { get; set; }
    }
}
