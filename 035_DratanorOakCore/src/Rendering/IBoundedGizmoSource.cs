/*
 * Gizmo source that also exposes a bounding rectangle.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering;

public interface IBoundedGizmoSource : IGizmoSource
{
    Rectangle Bounds { get; }
}
