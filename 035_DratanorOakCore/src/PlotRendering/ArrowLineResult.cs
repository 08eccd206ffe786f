/*
 * Holds an arrow line's end points with the head drawn at each end.
 */
#region Namespaces

using Dratanor.Library.Geometry;

#endregion

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record ArrowLineResult(
	Point Start,
	Point End,
	ArrowHeadData StartHead,
	ArrowHeadData EndHead);
