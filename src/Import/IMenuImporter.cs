/*
 * Imports a menu from a stream with the given master data and description; the task yields a bool.
 */
using DalleRio.Application.Menu.Composition;

using System.IO;
using System.Threading.Tasks;

namespace DalleRio.Application.Menu.Import
{
    public interface IMenuImporter
    {
        MenuImportSources ImportSource { get; }

        Task<bool> ImportAsync(Stream stream, MenuMasterData menuMasterData, MenuDescription menuDescription);
    }
}
