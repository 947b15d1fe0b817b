/*
 * Holds background and text colours as comma-separated number strings, each with a preset default.
 */
#nullable disable

namespace DalleRio.Application.Menu.Flat
{
    public class FlatColor
    {
        public string BackgroundColor { get; set; } = "47,68,101";
        public string TextColor { get; set; } = "255,255,255";
    }
}
