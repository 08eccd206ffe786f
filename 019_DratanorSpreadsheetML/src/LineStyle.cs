namespace Dratanor.SpreadsheetML;

/// <summary>
/// Border line kinds; None is the default value.
/// </summary>
public enum LineStyle
{
    /// <summary>
    /// No Line
    /// </summary>
    None,
    /// <summary>
    /// A Continuous Line
    /// </summary>
    Continuous,
    /// <summary>
    /// - - - - - - - -
    /// </summary>
    Dash,
    /// <summary>
    /// ........
    /// </summary>
    Dot,
    /// <summary>
    /// __ . __ . __ .
    /// </summary>
    DashDot,
    /// <summary>
    /// _ . . _ . . _ .
    /// </summary>
    DashDotDot,
    /// <summary>
    /// /_ /_ /_ /_
    /// </summary>
    SlantDashDot,
    /// <summary>
    /// =====
    /// </summary>
    Double
}
