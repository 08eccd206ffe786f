/*
 * Reads a spreadsheet-namespace Font element into an immutable set of optional font properties.
 * Each attribute maps to a nullable property that stays null when the attribute is absent, so
 * callers can tell unset from set. Only the font name gets a default. Read checks the element name
 * first and throws ArgumentException for any other element.
 */
using System.Drawing;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public sealed class Font
{
    public Font(
        string? fontName,
        string? family,
        double? size,
        Color? color,
        bool? bold,
        bool? italic,
        bool? strikeThrough,
        Underline? underline,
        VerticalAlign? verticalAlign)
    {
        Bold = bold;
        Color = color;
        Family = family;
        // A null name falls back to "Arial", so FontName is never null even though the parameter
        // allows it.
        FontName = fontName ?? "Arial";
        Italic = italic;
        Size = size;
        StrikeThrough = strikeThrough;
        Underline = underline;
        VerticalAlign = verticalAlign;
    }

    public bool? Bold { get; }
    public Color? Color { get; }
    public string? Family { get; }
    public string FontName { get; }
    public bool? Italic { get; }
    public double? Size { get; }
    public bool? StrikeThrough { get; }
    public Underline? Underline { get; }
    public VerticalAlign? VerticalAlign { get; }

    public static Font Read(XElement font)
    {
        if (font.Name != s_font)
            throw new ArgumentException("Can only parse Font XElement types.");

        string? fontName = font.Attribute(s_fontName)?.Value;

        string? family = font.Attribute(s_family)?.Value;
        double? size = font.Attribute(s_size)?.ValueAsDouble();
        Color? color = font.Attribute(s_color)?.ValueAsColor();

        // These flags become true only when the value is 1. Any other value, including 0, gives
        // null rather than false, so Bold="0" and a missing Bold read the same.
        bool? bold = font.Attribute(s_bold)?.ValueAsInt32() == 1 ? true : null;
        bool? italic = font.Attribute(s_italic)?.ValueAsInt32() == 1 ? true : null;
        bool? strikeThrough = font.Attribute(s_strikeThrough)?.ValueAsInt32() == 1 ? true : null;

        // Underline and VerticalAlign are parsed into their enums only when the attribute is
        // present and are otherwise left null.
        Underline? underline = font.Attribute(s_underline)?.ValueAsEnum<Underline>();
        VerticalAlign? verticalAlign = font.Attribute(s_verticalAlign)?.ValueAsEnum<VerticalAlign>();

        return new(fontName, family, size, color, bold, italic, strikeThrough, underline, verticalAlign);
    }

    private static readonly XName s_bold
        = XName.Get("Bold", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_color
        = XName.Get("Color", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_family
        = XName.Get("Family", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_fontName
        = XName.Get("FontName", "urn:schemas-microsoft-com:office:spreadsheet");

    /// <summary>
    /// The Font element and its attributes are matched in the spreadsheet namespace, unlike
    /// InnerFont, which uses the HTML namespace.
    /// </summary>
    private static readonly XName s_font
        = XName.Get("Font", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_italic
        = XName.Get("Italic", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_size
        = XName.Get("Size", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_strikeThrough
        = XName.Get("StrikeThrough", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_underline
        = XName.Get("Underline", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly XName s_verticalAlign
        = XName.Get("VerticalAlign", "urn:schemas-microsoft-com:office:spreadsheet");
}
