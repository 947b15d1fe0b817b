namespace DalleRio.Application.Menu.Import.Models
{
    /// <summary>
    /// DOES_NOT_CONTAIN is the zero value, so an unset allergen state reads as allergen-free.
    /// </summary>
    public enum AllergenTypes
    {
        //
        // Summary:
        //     The Product does not contain allergen
        DOES_NOT_CONTAIN,
        //
        // Summary:
        //     The Product may contain traces of allergen
        MAY_CONTAIN_TRACES,
        //
        // Summary:
        //     The Product contains allergen
        CONTAINS
    }
}
