/*
 * Converts a color attribute string to a Color: null or "Automatic" in any letter case gives
 * black, and a KnownColor member name such as "Red" gives that color. Anything else, such as
 * "#FF0000", is passed to ColorTranslator.FromHtml.
 */
using System;
using System.Drawing;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public static class ColorConverter
    {
        public static Color Parse(string colorStr)
        {
            Color c;
            if (colorStr == null || colorStr.Equals("Automatic", StringComparison.OrdinalIgnoreCase))
            {
                c = Color.Black;
            }
            else
            {
                KnownColor kc;
                if (System.Enum.TryParse(colorStr, out kc))
                {
                    c = Color.FromKnownColor(kc);
                }
                else
                {
                    c = System.Drawing.ColorTranslator.FromHtml(colorStr);
                }
            }
            return c;
        }
    }
}
