namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// The shape drawn at a data point of a line, area or dumbbell series and at a Gantt milestone.
/// GizmoBox draws only the transparent box that an editing gizmo uses.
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
    GizmoBox
}
