namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// The shape drawn at the data points of a line, and at the ends of a dumbbell.
/// </summary>
public enum MarkerKind
{
    None,
    Circle,
    Square,
    Triangle,
    Diamond,
    Star,
    Ring,
    Push,
    GizmoBox,
    NoMarker = None,
}
