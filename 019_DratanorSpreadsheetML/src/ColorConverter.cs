/*
 * Turns an HTML-style color string such as "#FF0000" into a Color; null throws.
 */
namespace Dratanor.SpreadsheetML;

using System.Drawing;

public static class ColorConverter
{
    public static Color Parse(string colorStr)
    {
        ArgumentNullException.ThrowIfNull(colorStr);

        return ColorTranslator.FromHtml(colorStr);
    }
}
