namespace Dratanor.SpreadsheetML;

// <Alignment ss:Horizontal="Center">
public enum Horizontal
{
    /// <summary>
    /// Pick an alignment automatically.
    /// </summary>
    Automatic,
    /// <summary>
    /// Align left.
    /// </summary>
    Left,
    /// <summary>
    /// Align in the center.
    /// </summary>
    Center,
    /// <summary>
    /// Align right.
    /// </summary>
    Right,
    /// <summary>
    /// Repeat to fill column.
    /// </summary>
    Fill,
    /// <summary>
    /// Justify the text horizontally.
    /// </summary>
    Justify,
    /// <summary>
    /// Center text across multiple columns.
    /// </summary>
    CenterAcrossSelection,
    /// <summary>
    /// Distributed alignment.
    /// </summary>
    Distributed,
    /// <summary>
    /// Justified distributed.
    /// </summary>
    JustifyDistributed
}
