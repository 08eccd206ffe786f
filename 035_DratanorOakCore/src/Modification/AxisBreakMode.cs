namespace Dratanor.Oak.Core.Modification;

// NOTE: This type has been deprecated and should not be used for new designs. Kept for backwards compatibility.
public enum AxisBreakMode
{
    /// <summary>
    /// Legacy is the first member and therefore the default value of an unset field.
    /// </summary>
    Legacy,
    Manual,

    /// <summary>
    /// No break is drawn.
    /// </summary>
    NoBreak
}
