/*
 * Carries one image source string and no other image data.
 */
using DalleRio.Application.Menu.Import.Models;

namespace DalleRio.Application.Menu.Flat
{
    public class FlatImage
    {
        public string Source { get; set; }
    }
}
