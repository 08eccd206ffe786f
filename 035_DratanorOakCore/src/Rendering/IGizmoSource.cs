namespace Dratanor.Oak.Core.Rendering;

/// <summary>
/// The data an editing gizmo (handle) is built from; the user interface picks a gizmo builder by
/// the source's type.
/// </summary>
public interface IGizmoSource
{
}
