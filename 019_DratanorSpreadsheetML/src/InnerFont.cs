/*
 * Reads the HTML-namespace Font element that appears inside rich Data text and keeps only its
 * Color attribute, which is null when absent. Data.UpdateFrom attaches the result to every run
 * beneath that element.
 */
using System.Drawing;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public sealed record InnerFont(
    Color? Color
)
{
    public static InnerFont Read(XElement font)
    {
        if (font.Name != s_font)
            throw new ArgumentException("Can only parse Font XElement types.");

        var color = font.Attribute(s_color)?.ValueAsColor();

        return new(color);
    }

    private static readonly XName s_color
        = XName.Get("Color", "http://www.w3.org/TR/REC-html40");

    private static readonly XName s_font
        = XName.Get("Font", "http://www.w3.org/TR/REC-html40");
}
