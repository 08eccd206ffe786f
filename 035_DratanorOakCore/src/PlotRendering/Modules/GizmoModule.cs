using System.Runtime.CompilerServices;
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Utility functions for creating gizmo artifacts.
/// </summary>
public static class GizmoModule
{
   /// <summary>
   /// Creates a transparent-filled <see cref="RectangleArtifact"/> containing an
   /// <see cref="IGizmoSource"/> for gizmo hit testing.
   /// </summary>
   /// <param name="bounds">The bounding rectangle.</param>
   /// <param name="zOrder">The Z-order.</param>
   /// <param name="gizmoSource">The gizmo source to attach.</param>
   /// <returns>A new <see cref="RectangleArtifact"/>.</returns>
   public static RectangleArtifact CreateGizmoArtifact(Rectangle bounds, int zOrder, IGizmoSource gizmoSource) =>
      new(bounds, zOrder,
          SolidColorBrush.Transparent,
          Pen.None,
          gizmoSource);
}
