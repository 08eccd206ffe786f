using Dratanor.Foundation;

namespace Dratanor.SpreadsheetML;

/// <summary>
/// Column settings within a table; Index starts at 1.
/// </summary>
public interface IColumn
{
    /// <summary>
    /// Indicates that the parent application may size the column to fit the text
    /// </summary>
    bool AutoFitWidth { get; }
    /// <summary>
    /// This attribute is a caption for the object shown in ToolTip.
    /// </summary>
    string? Caption { get; }
    /// <summary>
    /// Whether the column is hidden from view.
    /// </summary>
    bool Hidden { get; }
    /// <summary>
    /// The column name. This attribute may be omitted if it immediately
    /// follows another Column element. The value of the index attribute
    /// is always one greater than the value of the previous element's
    /// correctly evaluated index value.
    /// 
    /// The first column in the spreadsheet has an index of 1.The first column
    /// in the spreadsheet must have an index of 1.
    /// </summary>
    ulong Index { get; }
    /// <summary>
    /// The columns spanned by this element. The number of merged columns
    /// is index + span. Defaults to 0 (no merge).
    /// </summary>
    ulong Span { get; }
    /// <summary>
    /// The style ID for all cells in the column excluding those already specified
    /// at the cell or row levels.
    /// </summary>
    Maybe<string> StyleId { get; }
    /// <summary>
    /// The width of the column, as a number of hundredths of a character in the column.
    /// </summary>
    double? Width { get; }
}
