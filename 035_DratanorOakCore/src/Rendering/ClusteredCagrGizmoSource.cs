/*
 * Holds the geometry of a clustered Cagr gizmo for one syntax node. It stores a bounding
 * rectangle, the gizmo's start and end points, a separate pair of line endpoints and a thickness.
 * All are set once by the constructor.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering;

public class ClusteredCagrGizmoSource : INodeGizmoSource
{
	public ClusteredCagrGizmoSource
	(
		ISyntaxNodePath nodePath,
		Rectangle bounds,
		Point gizmoStart,
		Point gizmoEnd,
		Point lineStart,
		Point lineEnd,
		double thickness
	)
	{
		NodePath = nodePath;
		Bounds = bounds;

		GizmoStart = gizmoStart;
		GizmoEnd = gizmoEnd;

		LineStart = lineStart;
		LineEnd = lineEnd;

		Thickness = thickness;
	}

	public Rectangle Bounds { get; }

	public Point GizmoEnd { get; }

	public Point GizmoStart { get; }

	public Point LineEnd { get; }

	public Point LineStart { get; }

	public ISyntaxNodePath NodePath { get; }

	public double Thickness { get; }
}
