/*
 * Holds the colour list offered to a free mode session, read from the rule's "colors" property. It
 * inherits the always-passing validation.
 */
using SimpleJSON;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public class ColorPaletteFreeModeRule : BaseFreeModeRule
    {
        public ColorPaletteFreeModeRule(string colors)
        {
            // Entries are separated by '-', so "red-blue-green" gives three entries.
            Colors = colors.Split('-');
        }

        public static ColorPaletteFreeModeRule Create(JSONNode properties)
        {
            return new ColorPaletteFreeModeRule(properties["colors"].Value);
        }     

        public string[] Colors { get; private set; }

    }
}
