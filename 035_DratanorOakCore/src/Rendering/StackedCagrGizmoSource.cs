/*
 * Holds the geometry for a stacked-chart gizmo: overall bounds, the start and end points of the
 * gizmo and of its line, and a line thickness. Every value is stored unchecked, and nothing
 * enforces an order between the points.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering;

public sealed class StackedCagrGizmoSource : INodeGizmoSource
{
	#region Constructors

	public StackedCagrGizmoSource(
		ISyntaxNodePath nodePath,
		Rectangle bounds,
		Point gizmoStart,
		Point gizmoEnd,
		Point lineStart,
		Point lineEnd,
		double thickness)
	{
		NodePath = nodePath;
		Bounds = bounds;
		GizmoStart = gizmoStart;
		GizmoEnd = gizmoEnd;
		LineStart = lineStart;
		LineEnd = lineEnd;
		Thickness = thickness;
	}

	#endregion Constructors

	#region Properties

	public Rectangle Bounds
	{
		get;
	}

	public Point GizmoEnd
	{
		get;
	}

	public Point GizmoStart
	{
		get;
	}

	public Point LineEnd
	{
		get;
	}

	public Point LineStart
	{
		get;
	}

	public ISyntaxNodePath NodePath
	{
		get;
	}

	public double Thickness
	{
		get;
	}

	#endregion Properties
}
