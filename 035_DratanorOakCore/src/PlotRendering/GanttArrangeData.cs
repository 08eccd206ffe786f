/*
 * Immutable record bundling a Gantt plot's date axis, process sizes keyed by int, line arrange
 * data, heights and content space extents.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.PlotRendering.Axes;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record GanttArrangeData(
	IDateAxis DateAxis, ImmutableDictionary<int, double> ProcessSize, 
	ImmutableArray<GanttLineArrangeData> Lines, double GlobalHeight, 
	double ContentSpaceLeft, double ContentSpaceWidth,
	IPlotArrangeMap ArrangeMap, GanttVector Vector) : IPlotControlArrangeData;
