/*
 * Groups the inputs for a category axis gizmo: syntax node path, bounds, chart direction and
 * thickness, plus the gap and clustered-gap gizmo sources it passes along. All values are set once
 * in the constructor and are read-only afterward.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering;

public sealed class CategoryAxisGizmoSource : IGizmoSource
{
	public CategoryAxisGizmoSource
	(
		ISyntaxNodePath nodePath,
		Rectangle bounds,
		ChartDirection chartDirection,
		GapGizmoSource gapGizmo,
		ClusteredGapGizmoSource clusteredGapGizmo,
		double thickness
	)
	{
		ChartDirection = chartDirection;
		GapGizmo = gapGizmo;
		ClusteredGapGizmo = clusteredGapGizmo;
		Thickness = thickness;

		NodePath = nodePath;
		Bounds = bounds;
	}

	public Rectangle Bounds { get; }

	public ChartDirection ChartDirection { get; }

	public ClusteredGapGizmoSource ClusteredGapGizmo { get; }

	public GapGizmoSource GapGizmo { get; }

	public ISyntaxNodePath NodePath { get; }

	public double Thickness { get; }
}
