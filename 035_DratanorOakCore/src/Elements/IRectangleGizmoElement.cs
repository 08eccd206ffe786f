namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// An element that is selected and edited through a rectangle gizmo over its bounds.
/// </summary>
public interface IRectangleGizmoElement
{
    int ZOrder { get; }
}
