namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// Where the tick marks of an axis sit relative to the axis line.
/// </summary>
public enum TickmarkPosition
{
    None,
    Inside,
    Outside,
    Cross,
}
