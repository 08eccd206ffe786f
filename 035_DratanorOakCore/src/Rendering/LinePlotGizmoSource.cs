/*
 * Holds the segment data of a line plot as an array of segment arrays for its gizmo; it keeps no
 * node path and does no validation.
 */
using Dratanor.Oak.Core.PlotRendering.Components;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Rendering;

public sealed class LinePlotGizmoSource : IGizmoSource
{
	#region Constructors

	public LinePlotGizmoSource(
		ImmutableArray<ImmutableArray<LineSeriesSegmentData>> series)
	{
		Series = series;
	}

	#endregion Constructors

	#region Properties

	public ImmutableArray<ImmutableArray<LineSeriesSegmentData>> Series
	{
		get;
	}

	#endregion Properties
}
