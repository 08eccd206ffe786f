namespace Dratanor.SpreadsheetML;

// <Alignment ss:Vertical="Center">
public enum Vertical
{
    /// <summary>
    /// Pick an alignment automatically.
    /// </summary>
    Automatic,
    /// <summary>
    /// Align top.
    /// </summary>
    Top,
    /// <summary>
    /// Align in center.
    /// </summary>
    Center,
    /// <summary>
    /// Align bottom.
    /// </summary>
    Bottom,
    /// <summary>
    ///     Justify the text vertically.
    /// </summary>
    Justify,
    /// <summary>
    ///     Distribute text  across both rows and columns.
    /// </summary>
    Distributed,
    /// <summary>
    /// Justified and distributed vertical alignment.
    /// </summary>
    JustifyDistributed
}
