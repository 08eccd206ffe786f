namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Represents different possible offset directions for a callout.
/// </summary>
public enum CalloutOffsetDirection
{
    /// <summary>
    /// Offset direction decided automatically.
    /// </summary>
    Auto,

    /// <summary>
    /// No offset direction.
    /// </summary>
    None,

    /// <summary>
    /// Offset callout above the position.
    /// </summary>
    Above,

    /// <summary>
    /// Offset callout above and to the right of the position.
    /// </summary>
    AboveRight,

    /// <summary>
    /// Offset callout to the right of the position.
    /// </summary>
    Right,

    /// <summary>
    /// Offset callout below and to the right of the position.
    /// </summary>
    BelowRight,

    /// <summary>
    /// Offset callout below the position.
    /// </summary>
    Below,

    /// <summary>
    /// Offset callout below and to the left of the x position.
    /// </summary>
    BelowLeft,

    /// <summary>
    /// Offset callout to the left of the position.
    /// </summary>
    Left,

    /// <summary>
    /// Offset callout above and to the left of the position.
    /// </summary>
    AboveLeft
}
