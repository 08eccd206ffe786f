/*
 * Gizmo source that only holds area-plot segment data as an immutable array of immutable arrays of
 * SeriesSegmentData.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering;

public sealed class AreaPlotGizmoSource : IGizmoSource
{
	public AreaPlotGizmoSource
	(
		ImmutableArray<ImmutableArray<SeriesSegmentData>> series
	)
	{
		Series = series;
	}

	public ImmutableArray<ImmutableArray<SeriesSegmentData>> Series { get; }
}
