/*
 * Chooses how public IDs are generated: incremental, random numeric or random alphanumeric.
 */
namespace DalleRio.Application.Menu.Composition
{
    public enum PublicIdGeneratorTypes
    {
        Incremental = 0x0,
        RandomNumeric = 0x1,
        RandomAlphaNumeric = 0x2
    }
}
