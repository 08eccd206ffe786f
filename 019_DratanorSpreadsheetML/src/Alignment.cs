/*
 * Converts a SpreadsheetML Alignment element into an immutable Alignment value. Read checks the
 * element name, then looks up each attribute in the spreadsheet namespace and converts it with the
 * ValueAs helpers. An absent attribute leaves the matching property null, so callers can tell an
 * unset value from a set one.
 */
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public sealed class Alignment
{
    private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";

    /// <summary>
    /// All attribute names carry the spreadsheet namespace, so an unqualified attribute on the
    /// element is not found and reads as absent.
    /// </summary>
    private static readonly XName s_alignmentName = XName.Get("Alignment", SpreadsheetNamespace);
    private static readonly XName s_horizontal = XName.Get("Horizontal", SpreadsheetNamespace);
    private static readonly XName s_indent = XName.Get("Indent", SpreadsheetNamespace);
    private static readonly XName s_rotate = XName.Get("Rotate", SpreadsheetNamespace);
    private static readonly XName s_vertical = XName.Get("Vertical", SpreadsheetNamespace);
    private static readonly XName s_verticalText = XName.Get("VerticalText", SpreadsheetNamespace);
    private static readonly XName s_wrapText = XName.Get("WrapText", SpreadsheetNamespace);

    public Alignment(
        Horizontal? horizontalAlignment,
        Vertical? verticalAlignment,
        ulong? indent,
        double? rotation,
        bool? wrapText,
        bool? verticalText)
    {
        HorizontalAlignment = horizontalAlignment;
        Indent = indent;
        Rotation = rotation;
        VerticalAlignment = verticalAlignment;
        VerticalText = verticalText;
        WrapText = wrapText;
    }

    public Horizontal? HorizontalAlignment { get; }

    public ulong? Indent { get; }

    public double? Rotation { get; }

    public Vertical? VerticalAlignment { get; }

    public bool? VerticalText { get; }

    public bool? WrapText { get; }

    public static Alignment Read(XElement alignment)
    {
        if (alignment.Name != s_alignmentName) throw new ArgumentException("Can only parse Alignment XElement types.");

        var horizontalAlignment = alignment.Attribute(s_horizontal)?.ValueAsEnum<Horizontal>();
        var verticalAlignment = alignment.Attribute(s_vertical)?.ValueAsEnum<Vertical>();
        var indent = alignment.Attribute(s_indent)?.ValueAsUInt64();
        var rotation = alignment.Attribute(s_rotate)?.ValueAsDouble();
        // Only the integer 1 gives true. A missing attribute or any other number leaves the value
        // null, so false never comes out of this method, and the same rule applies to VerticalText
        // below.
        var wrap = alignment.Attribute(s_wrapText)?.ValueAsInt32() == 1 ? true : (bool?)null;
        var verticalText = alignment.Attribute(s_verticalText)?.ValueAsInt32() == 1 ? true : (bool?)null;
        return new Alignment(horizontalAlignment, verticalAlignment, indent, rotation, wrap, verticalText);
    }
}
