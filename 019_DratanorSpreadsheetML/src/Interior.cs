/*
 * Reads a cell interior's fill color, fill pattern and pattern color from spreadsheet-namespace
 * attributes. Each value is null when its attribute is absent.
 */
using System.Drawing;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public sealed class Interior
{
    public Interior(Color? color, Pattern? solid, Color? patternColor)
    {
        Color = color;
        PatternColor = patternColor;
        Solid = solid;
    }

    public Color? Color { get; }
    public Color? PatternColor { get; }
    public Pattern? Solid { get; }

    /// <summary>
    /// The element name is not checked here, so any element passed in has its attributes read.
    /// </summary>
    public static Interior Read(XElement interior)
    {
        var color = interior.Attribute(s_color)?.ValueAsColor();
        var patternColor = interior.Attribute(s_patternColor)?.ValueAsColor();

        // The Pattern attribute is stored in the Solid property.
        var solid = interior.Attribute(s_pattern)?.ValueAsEnum<Pattern>();

        return new Interior(color, solid, patternColor);
    }

    private static readonly XName s_color
        = XName.Get("Color", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_patternColor
        = XName.Get("PatternColor", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_pattern
        = XName.Get("Pattern", "urn:schemas-microsoft-com:office:spreadsheet");
}
