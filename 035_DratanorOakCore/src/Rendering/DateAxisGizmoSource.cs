/*
 * Gathers the inputs for a date axis gizmo: syntax node path, the DateCategoryAxis itself, bounds,
 * chart direction and thickness, plus the gap and clustered-gap gizmo sources. It has the same
 * shape as the category axis gizmo source with the date axis added, and every value is fixed at
 * construction.
 */
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering;

public sealed class DateAxisGizmoSource : IGizmoSource
{
	public DateAxisGizmoSource
	(
		ISyntaxNodePath nodePath,
		DateCategoryAxis dateAxis,
		Rectangle bounds,
		ChartDirection chartDirection,
		double thickness,
		GapGizmoSource gapGizmo,
		ClusteredGapGizmoSource clusteredGapGizmo
	)
	{
		NodePath = nodePath;
		DateAxis = dateAxis;
		ChartDirection = chartDirection;
		Thickness = thickness;
		GapGizmo = gapGizmo;
		ClusteredGapGizmo = clusteredGapGizmo;

		Bounds = bounds;
	}

	public Rectangle Bounds { get; }

	public ChartDirection ChartDirection { get; }

	public ClusteredGapGizmoSource ClusteredGapGizmo { get; }

	public DateCategoryAxis DateAxis { get; }

	public GapGizmoSource GapGizmo { get; }

	public ISyntaxNodePath NodePath { get; }

	public double Thickness { get; }
}
