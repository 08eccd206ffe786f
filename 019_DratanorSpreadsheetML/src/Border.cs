/*
 * Parses SpreadsheetML Border elements into immutable Border values. ReadBordersTag checks for a
 * Borders element and maps each Border child through ReadBorder. ReadBorder validates the name,
 * requires a Position, and fills in the optional line style, weight and color.
 */
namespace Dratanor.SpreadsheetML;

using System.Collections.Immutable;
using System.Drawing;
using System.Xml.Linq;

public sealed class Border
{
    private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";

    private static readonly XName s_border = XName.Get("Border", SpreadsheetNamespace);
    private static readonly XName s_borders = XName.Get("Borders", SpreadsheetNamespace);
    private static readonly XName s_color = XName.Get("Color", SpreadsheetNamespace);
    private static readonly XName s_lineStyle = XName.Get("LineStyle", SpreadsheetNamespace);
    private static readonly XName s_position = XName.Get("Position", SpreadsheetNamespace);
    private static readonly XName s_weight = XName.Get("Weight", SpreadsheetNamespace);

    public Border(Position position, LineStyle? lineStyle, int? weight, Color color)
    {
        Color = color;
        LineStyle = lineStyle;
        Position = position;
        Weight = weight;
    }

    public Color Color { get; }

    public LineStyle? LineStyle { get; }

    public Position Position { get; }

    public int? Weight { get; }

    public static Border ReadBorder(XElement border)
    {
        if (border.Name != s_border) throw new ArgumentException("Can only parse Border XElement types.");

        // Position is the only required attribute; a missing one throws ArgumentException, which
        // also aborts a surrounding ReadBordersTag call.
        Position position = border.Attribute(s_position)?.ValueAsEnum<Position>() ??
                            throw new ArgumentException("Border element is missing Position attribute.");

        LineStyle? lineStyle = border.Attribute(s_lineStyle)?.ValueAsEnum<LineStyle>();

        int? weight = border.Attribute(s_weight)?.ValueAsInt32();

        // A missing Color attribute falls back to black, so Color is never left unset, unlike
        // LineStyle and Weight, which stay null.
        Color borderColor = border.Attribute(s_color)?.ValueAsColor() ?? Color.Black;

        return new Border(position, lineStyle, weight, borderColor);
    }

    public static ImmutableArray<Border> ReadBordersTag(XElement bordersTag)
    {
        if (bordersTag.Name != s_borders) throw new ArgumentException("Can only parse Borders XElement types.");

        // Only direct Border children are read and other children are skipped; an empty Borders
        // element yields an empty array.
        return bordersTag.Elements(s_border).Select(ReadBorder).ToImmutableArray();
    }
}
