/*
 * Builds immutable Column descriptions from SpreadsheetML Column elements. Read checks the element
 * name, reads each attribute with its own default, and passes the results to the constructor,
 * which wraps the style id in Maybe<string>. The caller supplies expectedIndex, which stands in
 * when the element has no Index.
 */
namespace Dratanor.SpreadsheetML;

using System.Xml.Linq;
using Dratanor.Foundation;

public sealed class Column : IColumn
{
    private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";

    private static readonly XName s_autoFitWidth = XName.Get("AutoFitWidth", SpreadsheetNamespace);
    private static readonly XName s_caption = XName.Get("Caption", SpreadsheetNamespace);
    private static readonly XName s_column = XName.Get("Column", SpreadsheetNamespace);
    private static readonly XName s_hidden = XName.Get("Hidden", SpreadsheetNamespace);
    private static readonly XName s_index = XName.Get("Index", SpreadsheetNamespace);
    private static readonly XName s_span = XName.Get("Span", SpreadsheetNamespace);
    private static readonly XName s_styleId = XName.Get("StyleID", SpreadsheetNamespace);
    private static readonly XName s_width = XName.Get("Width", SpreadsheetNamespace);

    public Column(string? caption, string? styleId, double? width, bool autoFitWidth, bool hidden, ulong index, ulong span)
    {
        AutoFitWidth = autoFitWidth;
        Caption = caption;
        Hidden = hidden;
        Index = index;
        Span = span;
        StyleId = (Maybe<string>)styleId;
        Width = width;
    }

    public bool AutoFitWidth { get; }

    public string? Caption { get; }

    public bool Hidden { get; }

    public ulong Index { get; }

    public ulong Span { get; }

    public Maybe<string> StyleId { get; }

    public double? Width { get; }

    public static Column Read(XElement column, ulong expectedIndex)
    {
        if (column.Name != s_column) throw new ArgumentException("Can only parse Column XElement types.");

        var caption = column.Attribute(s_caption)?.Value;
        var styleId = column.Attribute(s_styleId)?.Value;
        var width = column.Attribute(s_width)?.ValueAsDouble();
        // AutoFitWidth is true when the attribute is absent or equals 1; only an explicit other
        // number, such as 0, turns it off.
        var autoFitWidth = (column.Attribute(s_autoFitWidth)?.ValueAsInt32() ?? 1) == 1;
        // Hidden, unlike AutoFitWidth, defaults to false and goes through ValueAsBool instead of
        // an integer comparison.
        var hidden = column.Attribute(s_hidden)?.ValueAsBool() ?? false;
        var index = column.Attribute(s_index)?.ValueAsUInt64() ?? expectedIndex;
        // Span defaults to 0 and Index to expectedIndex when absent, so expectedIndex 2 with no
        // Index attribute gives Index 2.
        var span = column.Attribute(s_span)?.ValueAsUInt64() ?? 0UL;

        return new Column(caption, styleId, width, autoFitWidth, hidden, index, span);
    }
}
