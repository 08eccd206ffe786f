/*
 * Carries one plotted area value with its location, style, label, clipping flags and indices for
 * the value-point and marker-point interfaces.
 */
#region Namespaces

using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

#endregion

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record AreaPoint(
	Point Location,
	AreaPlotElementStyle Style,
	ChartLabel Label,
	ClippingLocation ValueClipping,
	ClippingLocation PositionClipping,
	int CategoryIndex,
	int SeriesIndex,
	int InternalIndex,
	ISyntaxNodePath NodeKey,
	double Value)
	: IValuePoint,
		IMarkerValuePoint
{
	/// <summary>
	/// Set when either position or value was clipped.
	/// </summary>
	public ClippingLocation AnyClipping => PositionClipping | ValueClipping;

	public ISyntaxNodePath NodePath => NodeKey;

	IMarkerElementStyle IMarkerValuePoint.Style => Style;
}
