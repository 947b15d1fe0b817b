/*
 * Creates a public ID from given options and the IDs already taken.
 */
using System.Collections.Generic;

namespace DalleRio.Application.Menu.Composition
{
    public interface IPublicIdGenerator
    {
        string Generate(PublicIdGeneratorOptions publicIdGeneratorOptions, IEnumerable<string> currentPublicIds);
    }
}
