/*
 * Arranges a horizontal categorical line plot. Each category's data points are turned into
 * positioned line points. The line (with or without a confidence area), markers, series labels,
 * full-series labels, clipping indicators, axis breaks and auxiliaries are then added to the
 * arrange map in a fixed order, each step taking the map returned by the one before. When the
 * category axis is a CategoryAxis, points are computed once per category streak, so each streak
 * gets its own line. The same singleton also reports the spacing that labels and auxiliaries need,
 * the axis break and the value range used to size the axes.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class LineHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
{
	/// <summary>
	/// Shared, stateless instance; the private constructor means this is the only one.
	/// </summary>
	public static readonly LineHorizontalPlotComponent Instance = new LineHorizontalPlotComponent();

	/// <summary>
	/// Tolerance for the range check in CalculateAuxiliaryHeight: a value up to 1e-6 outside the
	/// axis minimum or maximum still counts as inside and reserves label space.
	/// </summary>
	private const double c_clippingThreshold = 1e-6;

	private LineHorizontalPlotComponent()
	{
	}

	public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
	{
		// Any other space or vector type is passed through unchanged, so this component only
		// contributes to horizontal categorical plots.
		if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
		{
			return vectorPackage;
		}
		if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
		{
			return vectorPackage;
		}
		IPlot plot = plotPackage.Plot;
		IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;
		// Arranging each streak separately keeps points from different streaks out of one line;
		// without a CategoryAxis a single pass over all categories is made with a null streak.
		if (space.CategoryAxis is CategoryAxis categoryAxis)
		{
			foreach (var categoryStreak in categoryAxis.Streaks.CategoryStreaks)
			{
				arrangeMap = Arrange(arrangeMap, categoryStreak);
			}
		}
		else
		{
			arrangeMap = Arrange(arrangeMap, null);
		}
		return vectorPackage with
		{
			ArrangeMap = arrangeMap
		};
		// Local function that captures space, vector and plot; it builds everything for one
		// streak. Markers and series labels must be added before full-series labels, because
		// full-series labels are shifted to avoid LabelMapElement and LineMarkerMapElement entries
		// already in the map.
		IPlotArrangeMap Arrange(IPlotArrangeMap arrangeMap, CategoryStreak? streak)
		{
			// Define points
			var (valuePoints, clippingTracker) = CalculateAllPoints(space, vector, streak);

			arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

			// Add line
			if (plot is CategoricalPlotHorizontal cph && cph.UseConfidence)
			{
				arrangeMap = arrangeMap.Add(new LinePlotWithConfidenceAreaMapElement(valuePoints, space, ChartDirection.Horizontal));
			}
			else
			{
				arrangeMap = arrangeMap.Add(new LinePlotMapElement(valuePoints, space, ChartDirection.Horizontal));
			}

			// Add markers
			arrangeMap = MarkerRenderingResource.ArrangeMarkers(valuePoints, arrangeMap);

			// Add series labels
			arrangeMap = LineLabelModule.ArrangeSeriesLabels(valuePoints, Vector.Right, arrangeMap);

			// Add 'full series' labels
			arrangeMap = ArrangeFullSeriesLabels(valuePoints, vector, space, arrangeMap);

			// Add clipping
			arrangeMap = arrangeMap.AddRange(vector.ArrangeAxisClipping(clippingTracker, space.Bounds));

			// Add axis breaks
			arrangeMap = AxisBreakResources.ArrangeAxisBreaks(
				space.Bounds,
				arrangeMap,
				space.ValueAxis,
				space.Origo.Y,
				ChartDirection.Horizontal,
				ImmutableArray.Create<IValueAxisVisual>(vector.FarValueAxis, vector.NearValueAxis));
			// Add auxiliaries
			arrangeMap = ArrangeAuxilliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

			return arrangeMap;
		}
	}

	private IPlotArrangeMap ArrangeAuxilliaries(
		IPlotArrangeMap arrangeMap,
		PlotArrangePackage plotPackage,
		PlotVectorArrangePackage vectorPackage,
		ValuePointContainer<LinePoint> valuePoints)
	{
		// Auxiliaries are only read from categorical vectors; otherwise the map is returned as is.
		if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
		{
			return arrangeMap;
		}

		foreach (var auxiliaryCluster in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
		{
			var firstAuxiliary = auxiliaryCluster.FirstOrDefault();
			// A cluster of two or more is arranged as a group only for value jumps; clusters led
			// by any other type add nothing. An empty cluster gives a null first item and falls to
			// the default arm below.
			if (auxiliaryCluster.Skip(1).Any())
			{
				arrangeMap = firstAuxiliary switch
				{
					LineValueJumpAuxiliary =>
						LineValueJumpHorizontalComponent.Instance.ArrangeCluster(auxiliaryCluster, plotPackage, vectorPackage, arrangeMap),
					_ => arrangeMap
				};
				continue;
			}

			arrangeMap = firstAuxiliary switch
			{
				LineValueJumpAuxiliary a1 =>
					LineValueJumpHorizontalComponent.Instance.Arrange(a1, plotPackage, vectorPackage, arrangeMap),
				LevelDifferenceAuxiliary a =>
					LevelDifferenceHorizontalComponent.FromLinePoint(valuePoints).Arrange(a, plotPackage, vectorPackage, arrangeMap),
				ClusteredCagrAuxiliary a2 =>
					LineCagrHorizontalComponent.Instance.Arrange(a2, plotPackage, vectorPackage, arrangeMap),
				ValueLineAuxiliary auxiliary =>
					ValueLineHorizontalComponent.Instance.Arrange(auxiliary, plotPackage, vectorPackage, arrangeMap),
				_ => arrangeMap
			};
		}

		return arrangeMap;
	}

	private IPlotArrangeMap ArrangeFullSeriesLabels(
		ValuePointContainer<LinePoint> valuePoints,
		PlotVectorHorizontal vector,
		HorizontalCategoricalPlotSpace space,
		IPlotArrangeMap arrangeMap)
	{
		// Maps point data back to the vector's series by index; an index past the end yields null,
		// and that series is dropped by the filter below.
		CategoricalSpaceSeries? GetCategoricalSpaceSeries(SeriesData<LinePoint> series)
		{
			return series.SeriesIndex < vector.Series.Length
				? vector.Series[series.SeriesIndex]
				: null;
		}

		// Keeps only series that have at least one point and a label, so CreateFullSeriesLabel can
		// rely on a non-empty point array.
		var series =
			valuePoints.Series
				.Select(serie => (serie, GetCategoricalSpaceSeries(serie)))
				.Where(o => o.serie.Values.Any() && o.Item2?.Label is not null)
				.Select(o => (Bars: o.serie.Values.ToImmutableArray(), o.Item2.Label));

		return LayoutFullSeriesLabels(arrangeMap, space, series);
	}

	private static (ValuePointContainer<LinePoint> ValuePoints, ClippingTracker ClippingTracker) CalculateAllPoints(
		ICategoricalPlotSpace space,
		PlotVectorHorizontal vector,
		CategoryStreak? streak)
	{
		var valuePoints = new ValuePointContainer<LinePoint>(ValuePointOrderingMode.PositionX);
		var clippingTracker = new ClippingTracker();

		// Each inner sequence holds one series, ordered by category position and numbered from
		// zero in that order.
		foreach (var dataPointSeries in IndexDataPointSeries(
			GetDataPointPositionsByCategory(space.CategoryAxis, vector, streak).Where(x => x.ClippedPosition is not null)))
		{
			if (!dataPointSeries.Any())
			{
				continue;
			}

			// Points beyond the minimum keep only their last entry and points beyond the maximum
			// only their first, so the line runs to one point past each edge. Example: positions
			// -2, -1, 0…5, 6, 7 with 0…5 visible keep -1 and 6, plus all unclipped points.
			var interpolationPoints = dataPointSeries
				.GroupBy(x => x.ClippedPosition.ClippingLocation)
				.SelectMany(group => group.Key switch
				{
					ClippingLocation.Minimum => group.TakeLast(1),
					ClippingLocation.Maximum => group.Take(1),
					_ => group
				})
				.OrderBy(cp => cp.ClippedPosition.Position)
				.Memoize();

			if (!interpolationPoints.Any())
			{
				continue;
			}

			// The third element is the point's index within its series from IndexDataPointSeries,
			// not the data point's own SeriesIndex.
			foreach (var (dataPoint, positionData, seriesIndex) in interpolationPoints)
			{
				if (dataPoint is null || !dataPoint.DataPoint.HasValue)
				{
					continue;
				}

				// Y is the unclipped value position; clipping is recorded separately so the line
				// can be clipped later and the tracker can drive the clip indicators added in
				// Arrange.
				double value = space.ValueUnclippedPosition(dataPoint.DataPoint.Value);
				var valueClipping = ValueAxisExtensions.CalculateClippingLocation(space.ValueAxis, dataPoint.DataPoint.Value);

				// X is the category position, or zero when there is no position data.
				double spaceCoordinate = 0;
				if (positionData is not null)
				{
					spaceCoordinate += positionData.Position;
				}

				var point = new Point(spaceCoordinate, value);
				// Data point styles must be LinePlotElementStyle here; the cast throws for any
				// other style.
				var style = (LinePlotElementStyle)dataPoint.Style;
				var valuePoint = new LinePoint(point, style, dataPoint.Label, valueClipping, positionData?.ClippingLocation ?? ClippingLocation.None, dataPoint.CategoryIndex, dataPoint.SeriesIndex, seriesIndex, dataPoint.SeriesSyntaxNodePath);

				if (valueClipping != ClippingLocation.None)
				{
					clippingTracker.RegisterClipping(valueClipping);
				}

				valuePoints.Add(valuePoint);
			}
		}
		return (valuePoints, clippingTracker);
	}

	private static IEnumerable<(ClippedPosition? ClippedPosition, ChartDataPoint? ChartDataPoint)> GetDataPointPositionsByCategory(
		ICategoryAxis categoryAxis, PlotVectorHorizontal vector, CategoryStreak? streak)
	{
		// A streak selects a contiguous index range of the vector's categories, e.g. start 3 and
		// count 2 take categories 3 and 4.
		var categories = streak is null
			? (IEnumerable<Category>)vector.Categories
			: Enumerable.Range(streak.StartCategoryIndex, streak.CategoryCount).Select(x => vector.Categories[x]);

		// Pairs every data point with its category's unclipped position, flattening all series
		// into one sequence.
		var q = categories
			.Select(category => (ClippedPosition: categoryAxis.GetUnclippedPosition(category.Index), category))
			.SelectMany(x => x.category.DataPoints.Select(dp => (x.ClippedPosition, dp)));

		return q;
	}

	private sealed record LinePointData(ChartDataPoint? ChartDataPoint, ClippedPosition? ClippedPosition, int Index);

	private static IEnumerable<IEnumerable<LinePointData>> IndexDataPointSeries(
		IEnumerable<(ClippedPosition? ClippedPosition, ChartDataPoint? ChartDataPoint)> dataPointSeries)
	{
		// Groups by series and numbers each series' points in position order; a missing position
		// sorts as zero.
		return dataPointSeries
			.Where(x => x.ClippedPosition is not null)
			.GroupBy(x => x.ChartDataPoint.SeriesIndex)
			.Select(x => x.OrderBy(y => y.ClippedPosition?.Position ?? 0)
				.Select((y, i) => new LinePointData(y.ChartDataPoint, y.ClippedPosition, i)));
	}

	public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
	{
		// Values are scaled by the axis resolution, so borders below are in the same units as
		// label heights.
		double lowestValue = axis.MinValue * axis.Resolution;
		double highestValue = axis.MaxValue * axis.Resolution;

		// For data points
		double borderTop = highestValue;
		double borderBottom = lowestValue;
		foreach (var category in vector.Categories)
		{
			foreach (var dataPoint in category.DataPoints)
			{
				if (dataPoint.Label is null)
				{
					continue;
				}

				if (!dataPoint.DataPoint.HasValue)
				{
					continue;
				}

				// Manually placed labels, points without a value or label, and values outside the
				// axis range reserve no space.
				if (dataPoint.Label.LabelPlacement is LabelPlacementManualRelative)
				{
					continue;
				}

				var label = dataPoint.Label;
				var labelSize = label.Size;
				double pointValue = dataPoint.DataPoint.Value;
				if (pointValue < axis.MinValue - c_clippingThreshold || pointValue > axis.MaxValue + c_clippingThreshold)
				{
					continue;
				}

				// Labels not placed outer extend below the point and labels not placed inner
				// extend above, so a label with neither placement widens both borders.
				if (label.LabelPlacement is not LabelPlacementPointOuter)
				{
					borderBottom = Math.Min(borderBottom, pointValue * axis.Resolution - labelSize.Height);
				}

				if (label.LabelPlacement is not LabelPlacementPointInner)
				{
					borderTop = Math.Max(borderTop, pointValue * axis.Resolution + labelSize.Height);
				}
			}
		}

		// For auxiliaries
		foreach (var auxiliary in vector.Auxiliaries)
		{
			// Each of the three supported auxiliary types can only raise the top border.
			switch (auxiliary)
			{
				case ClusteredCagrAuxiliary cagr:
				{
					var spacingData = LineCagrHorizontalComponent.Instance.CalculateSpacing(cagr, vector, axis);
					borderTop = Math.Max(borderTop, spacingData.Top);
					break;
				}
				case LineValueJumpAuxiliary valueJump:
				{
					var spacingData = LineValueJumpHorizontalComponent.Instance.CalculateSpacing(valueJump, vector, axis);
					borderTop = Math.Max(borderTop, spacingData.Top);
					break;
				}
				case ValueLineAuxiliary line:
				{
					var spacingData = ValueLineHorizontalComponent.Instance.CalculateSpacing(line, vector, axis);
					borderTop = Math.Max(borderTop, spacingData.Top);
					break;
				}
			}
		}

		// Example: MinValue 0, MaxValue 100, Resolution 2 give 0 and 200; a value of 100 with a
		// 12-high label gives borderTop 212 and borderBottom 0, so top is 0 and bottom is 12.
		// Negative overflow is clamped to zero.
		double top = Math.Max(0.0, lowestValue - borderBottom);
		double bottom = Math.Max(0.0, borderTop - highestValue);
		return new AuxiliarySpacing(top, bottom);
	}

	public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
	{
		// Only the first axis break of the vector decides the result; any mode other than Legacy
		// or Manual gives no break.
		var firstBreak = vector.AxisBreaks.First();
		switch (firstBreak.State)
		{
			case AxisBreakMode.Legacy:
				return CalculateLegacyAxisBreak(vector, firstBreak.AxisBreakKey);
			case AxisBreakMode.Manual:
				double minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, firstBreak, ChartDirection.Horizontal);
				return DefaultAxisBreakResolver.Resolve(vector.Categories, firstBreak, resolution, minimumSize, dataMinValue, dataMaxValue);
			default:
				return null;
		}
	}

	private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, AxisBreakKey key)
	{
		// The break runs from zero to the smallest data value. Example: values 40 and 55 give a
		// break from 0 to 40; with no values the minimum defaults to 0 and no break is made.
		double clippingValue = vector.Categories.SelectMany(c => c.DataPoints).Select(x => x.DataPoint)
			.ExceptNulls().DefaultIfEmpty(0).Min();

		if (clippingValue.GreaterThan(0))
		{
			return new AxisBreak(key, 0, clippingValue, 25);
		}

		return null;
	}

	public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector) =>
		PlotComponentResources.CalculateClusteredMinMax(vector);

	private IPlotArrangeMap LayoutFullSeriesLabels(
		IPlotArrangeMap map,
		HorizontalCategoricalPlotSpace space,
		IEnumerable<(ImmutableArray<LinePoint> Points, ChartLabel Label)> labels)
	{
		// Labels are placed in descending Y order; each non-manual label is offset along Vector.Up
		// past labels and markers already in the map, including full-series labels placed before
		// it.
		return labels
			.Select(x => CreateFullSeriesLabel(x.Points, x.Label, space))
			.ExceptNulls()
			.OrderByDescending(x => x.Bounds.Y)
			.Aggregate(map, (a, x) =>
			{
				if (!x.IsManual)
				{
					x = x.Offset(CollisionModule.OffsetToAvoidCollisions(a, Vector.Up,
						b => b is LabelMapElement or LineMarkerMapElement, x.BoundingBox));
				}
				return a.Add(x);
			});
	}

	private LabelMapElement? CreateFullSeriesLabel(ImmutableArray<LinePoint> points, ChartLabel label, HorizontalCategoricalPlotSpace space)
	{
		// A label is dropped only when every point is clipped both in value and in position.
		if (!points.Any(x => x.ValueClipping == ClippingLocation.None || x.PositionClipping == ClippingLocation.None))
		{
			// Label is outside the plot so don't return it
			return null;
		}

		var labelSize = label.Size;
		switch (label.LabelPlacement)
		{
			case LabelPlacementManualPlotPosition manual:
			{
				var bounds = ManualPlacementModule.GetLabelBounds(space, labelSize, manual);
				var element = LabelMapElement.Create(label, bounds);

				// The bounds are read back from the created element before measuring, and the
				// point nearest its center by squared distance sets the anchoring.
				bounds = element.Bounds;
				var point =
					points.MinByFast(x => (x.Location - bounds.Center).LengthSquared())
						.FirstOrDefault();

				if (point != null)
				{
					var anchor = LineLabelModule.CalculateManualElementAnchoring(bounds, point.Style, point.Location, bounds.Center - point.Location);
					element = element.WithAnchoring(anchor);
				}
				return element;
			}
			case LabelPlacementSeriesOutside { Alignment: LabelHorizontalAlignment.Leading }:
			{
				// Leading labels sit left of the first point, with a 6-unit gap, vertically
				// centered on it.
				var firstPoint = points[0];
				var labelPoint = firstPoint.Location;
				//if clipping is interpolated
				if (firstPoint.AnyClipping != ClippingLocation.None &&
					space.CategoryAxis is IContinuousCategoryAxis && points.Length > 1)
				{
					//get direction to vanishing point
					var secondPoint = points[1];
					labelPoint = secondPoint.Location + LineRenderingModule.CalculateVectorFromNearestPointToInterpolatedClippedPoint(labelPoint, firstPoint.ValueClipping, firstPoint.PositionClipping, secondPoint.Location, space);
				}
				var bounds = new Rectangle(
					labelPoint.X - 6.0 - labelSize.Width,
					labelPoint.Y - (labelSize.Height / 2.0),
					labelSize.Width, labelSize.Height);
				return LabelMapElement.Create(label, bounds);
			}
			default:
			{
				// Every other placement puts the label 6 units right of the last point, with the
				// same clipping adjustment from the second-to-last point.
				var lastPoint = points.Last();
				var labelPoint = lastPoint.Location;
				//if clipping is interpolated 
				if (lastPoint.AnyClipping != ClippingLocation.None &&
					space.CategoryAxis is IContinuousCategoryAxis && points.Length > 1)
				{
					//get direction to vanishing point
					var secondLastPoint = points[points.Length - 2];
					labelPoint = secondLastPoint.Location + LineRenderingModule.CalculateVectorFromNearestPointToInterpolatedClippedPoint(labelPoint, lastPoint.ValueClipping, lastPoint.PositionClipping, secondLastPoint.Location, space);
				}
				var bounds = new Rectangle(
					labelPoint.X + 6.0,
					labelPoint.Y - (labelSize.Height / 2.0),
					labelSize.Width, labelSize.Height);
				return LabelMapElement.Create(label, bounds);
			}
		}
	}
}
