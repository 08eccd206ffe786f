namespace Dratanor.Oak.Core.Modification;

// NOTE: This type has been deprecated and should not be used for new designs. Kept for backwards compatibility.
public enum AxisBreakType
{
    /// <summary>
    /// The only member, so every value of this type, including the default, is Default.
    /// </summary>
    Default
}
