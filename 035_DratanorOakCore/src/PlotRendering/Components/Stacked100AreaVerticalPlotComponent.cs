using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Represents a vertical 100% stacked area plot.
/// </summary>
public sealed class Stacked100AreaVerticalPlotComponent : IPlotVectorComponent, IPlotValueProvider
{
	/// <summary>
	/// The shared singleton instance of this class.
	/// </summary>
	public static readonly Stacked100AreaVerticalPlotComponent Instance = new Stacked100AreaVerticalPlotComponent();

	/// <summary>
	/// Tolerance for two checks: whether a point's X lies outside the plot bounds, and whether a
	/// stack's end lies outside the value axis range. A value on an edge within rounding still
	/// counts as inside.
	/// </summary>
	const double c_clippingThreshold = 1e-6;
	/// <summary>
	/// Horizontal gap between the end of a category's stack and the left edge of its total label.
	/// </summary>
	const double c_totalLabelMargin = 2.0;

	/// <summary>
	/// The component is reached only through Instance.
	/// </summary>
	Stacked100AreaVerticalPlotComponent()
	{
	}

	/// <summary>
	/// Adds value line and level difference auxiliaries for categorical vectors. The lambda then
	/// discards the point container's current label map and supplies the final arranged map in its
	/// place.
	/// </summary>
	static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<AreaPoint> valuePoints)
	{
		if (vectorPackage.PlotVector is not ICategoricalPlotVector categoricVector)
		{
			return arrangeMap;
		}

		// Each cluster is dispatched on the type of its first element only. An empty cluster gives
		// null from FirstOrDefault, which reaches the default arm and leaves the map unchanged.
		foreach (IEnumerable<IPlotAuxiliary> clusterGroup in AuxiliaryModule.OrderAndClusterAuxiliaries(categoricVector))
		{
			IPlotAuxiliary first = clusterGroup.FirstOrDefault();
			arrangeMap = first switch
			{
				ValueLineAuxiliary valueLineAuxiliary => ValueLineVerticalComponent.Instance.Arrange(valueLineAuxiliary, plotPackage, vectorPackage, arrangeMap),
				LevelDifferenceAuxiliary levelDifferenceAuxiliary => LevelDifferenceVerticalComponent.FromAreaPoint(valuePoints).Arrange(levelDifferenceAuxiliary, plotPackage, vectorPackage, arrangeMap),
				_ => arrangeMap
			};
		}

		valuePoints.ApplyLabelMapChange(_ => arrangeMap);
		return arrangeMap;
	}

	static IPlotArrangeMap ArrangeMarkers(IPlotArrangeMap arrangeMap, ValuePointContainerStacked<AreaPoint> valuePoints)
	{
		// The first series of the container is skipped. A marker is added only for a point that is
		// not clipped on the value axis and whose style asks for a marker.
		foreach (AreaPoint areaPoint in valuePoints.Series.Skip(1).SelectMany(series => series.Values))
		{
			if (areaPoint.ValueClipping == ClippingLocation.None && areaPoint.Style.MarkerKind != MarkerKind.None)
			{
				arrangeMap = arrangeMap.Add(new AreaMarkerMapElement(areaPoint.Location, areaPoint.Style, areaPoint.NodeKey));
			}
		}

		return arrangeMap;
	}

	/// <summary>
	/// Categories whose row cannot fit the cell margin, or whose category-axis position is null,
	/// get no points. The anchor for the total label follows the index: with three categories it is
	/// Top, Middle, Bottom.
	/// </summary>
	static ValuePointContainerStacked<AreaPoint> CalculateAllDataPoints(PlotVectorVertical vector, VerticalCategoricalPlotSpace space, IMatrixInfoProvider info)
	{
		var valuePoints = new ValuePointContainerStacked<AreaPoint>(ValuePointOrderingMode.PositionY);
		// Every category must be a CategoryStacked100, because Cast throws InvalidCastException on
		// any other category type.
		var categories = vector.Categories.Cast<CategoryStacked100>().ToArray();

		foreach (CategoryStacked100 category in categories)
		{
			int index = category.Index;
			double cellTop = info.GetRowTop(index);
			double cellBottom = info.GetRowBottom(index);

			var guides = new VerticalCellGuides(cellTop, cellBottom, vector.CellMargin);
			if (!guides.IsValid)
			{
				continue;
			}

			ClippedPosition categoryPosition = space.CategoryAxis.GetUnclippedPosition(index);

			if (categoryPosition is null)
			{
				continue;
			}

			VerticalAnchorPoint totalLabelAnchor = VerticalAnchorPoint.Middle;

			// The index-0 test comes first, so a lone category is anchored at Top, not Bottom.
			if (index == 0)
			{
				totalLabelAnchor = VerticalAnchorPoint.Top;
			}
			else if (index + 1 == categories.Length)
			{
				totalLabelAnchor = VerticalAnchorPoint.Bottom;
			}

			valuePoints = CalculatePointsForCategory(space, categoryPosition, category, valuePoints, totalLabelAnchor);
		}

		return valuePoints;
	}

	/// <summary>
	/// A point is clipped only when it lies beyond a bound by more than the tolerance. With max
	/// 500, an X of 500.0000005 gives None, while 500.01 gives Maximum.
	/// </summary>
	static ClippingLocation CalculateClipping(double xPosition, double min, double max)
	{
		if (xPosition > max + c_clippingThreshold)
		{
			return ClippingLocation.Maximum;
		}

		if (xPosition < min - c_clippingThreshold)
		{
			return ClippingLocation.Minimum;
		}

		return ClippingLocation.None;
	}

	/// <summary>
	/// X is origin plus the stack's mark scaled by totalWidth plus the axis position of this
	/// proportion. It is read before the push, so it reflects the mark left by the category's
	/// earlier points. Clipping is then judged against the horizontal plot bounds, because values
	/// run along X here.
	/// </summary>
	static (double xPosition, ClippingLocation clipping) CalculateDataPointLocation(double value, double proportion, double totalWidth, VerticalCategoricalPlotSpace space, SingleValueStack stack)
	{
		ClippedPosition position = space.ValueAxis.CalculateClippedPosition(proportion);
		double unrenderedX = space.Origo.X + stack.Mark * totalWidth + position;

		if (value >= 0)
		{
			stack.Push(proportion);
		}
		else
		{
			stack.Push(proportion);
		}

		ClippingLocation clipping = CalculateClipping(unrenderedX, space.Bounds.Left, space.Bounds.Right);
		return (unrenderedX, clipping);
	}

	static ValuePointContainerStacked<AreaPoint> CalculatePointsForCategory(VerticalCategoricalPlotSpace space, ClippedPosition categoryPosition, CategoryStacked100 category, ValuePointContainerStacked<AreaPoint> container, VerticalAnchorPoint totalLabelAnchor)
	{
		if (category.DataPoints.Length == 0)
		{
			return container;
		}

		// Nulls count as 0 and signs are dropped. Values 3, -1 and null give a total of 4, so the
		// proportions are 0.75 and -0.25.
		double totalValue = category.DataPoints.Sum(v => Math.Abs(v.DataPoint ?? 0));

		var posStack = new SingleValueStack();

		// Generate a point at X = 0
		double totalWidth = space.ValueAxis.CalculateUnclippedPosition(1.0);

		IValueAxis valueAxis = space.ValueAxis;

		int initialValue = 0;
		// The baseline point uses value 0, so its proportion is 0. The guard keeps a zero total
		// from being used as a divisor.
		double initialProportion = DoubleExtensions.IsCloseTo(totalValue, 0) ? 0 : initialValue / totalValue;
		(double xPosition, ClippingLocation clipping) = CalculateDataPointLocation(initialValue, initialProportion, totalWidth, space, posStack);
		// The baseline point has an empty style, no label, series and point index -1 and value 0.
		// It borrows the first data point's node path, which exists because of the length check
		// above.
		var firstPoint = new AreaPoint(new Point(xPosition, categoryPosition.Position), AreaPlotElementStyle.Empty, null, clipping, categoryPosition.ClippingLocation, category.Index, -1, -1, category.DataPoints[0].SeriesSyntaxNodePath, 0);
		container.Add(firstPoint);

		int pointsCount = 0;
		// pointsCount grows only for points that are added, so skipped entries leave no gaps in
		// the point indices.
		foreach (ChartDataPoint valuePoint in category.DataPoints)
		{
			// A point skipped because of its style still added its absolute value to totalValue.
			// The remaining proportions then sum to less than one.
			if (valuePoint.DataPoint is null || valuePoint.Style is not AreaPlotElementStyle style)
			{
				continue;
			}

			double value = valuePoint.DataPoint.Value;
			double proportion = DoubleExtensions.IsCloseTo(totalValue, 0) ? 0 : value / totalValue;

			// Visibility is judged from the mark before this point's push, which is where its
			// segment starts.
			bool labelIsVisible = SeriesLabelModule.LabelIsVisible(proportion, posStack.Mark, valueAxis, valuePoint.CategoryIndex, space.CategoryAxis);
			(xPosition, clipping) = CalculateDataPointLocation(value, proportion, totalWidth, space, posStack);

			ChartLabel label = labelIsVisible ? valuePoint.Label : null;

			var point = new AreaPoint(new Point(xPosition, categoryPosition.Position), style, label, clipping, categoryPosition.ClippingLocation, valuePoint.CategoryIndex, valuePoint.SeriesIndex, pointsCount, valuePoint.SeriesSyntaxNodePath, value);

			container.Add(point);
			pointsCount++;
		}

		// Offset of the stack's end from the origin. Dividing it by the axis resolution turns it
		// back into a raw value for the range check.
		double totalPosition = posStack.Mark * totalWidth;
		double totalRawValue = totalPosition / valueAxis.Resolution;

		// A total label is placed only when the category has one and the stack's end lies within
		// the axis min and max, within the tolerance. On a continuous category axis, the category
		// must also be in bounds.
		if (category.PositiveTotalChartLabel != null && totalRawValue < valueAxis.MaxValue + c_clippingThreshold && totalRawValue > valueAxis.MinValue - c_clippingThreshold)
		{
			if (space.CategoryAxis is not IContinuousCategoryAxis continuousAxis || continuousAxis.CategoryIsInBounds(category.Index))
			{
				ChartLabel label = category.PositiveTotalChartLabel;
				Size size = label.Size;
				double x = space.Origo.X + totalPosition + c_totalLabelMargin;
				double y = categoryPosition.Position;

				// Top leaves y at the category position. For a label 12 high, Middle subtracts 6
				// and Bottom subtracts 12.
				switch (totalLabelAnchor)
				{
					case VerticalAnchorPoint.Middle:

						y -= size.Height / 2;
						break;

					case VerticalAnchorPoint.Bottom:

						y -= size.Height;
						break;
				}

				var bounds = new Rectangle(x, y, size.Width, size.Height);
				LabelMapElement element = LabelMapElement.Create(label, bounds);

				container.Add(element);
			}
		}

		return container;
	}

	/// <summary>
	/// Zip pairs segments with series by position and stops at the shorter sequence. Series with no
	/// segments or no label are dropped. Placed labels are added from the greatest Y down, and each
	/// non-manual one is moved up past LabelMapElements already in the map, including labels added
	/// before it.
	/// </summary>
	static IPlotArrangeMap LayoutFullSeriesLabels(IPlotArrangeMap map, ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments, PlotVectorVertical vector, VerticalCategoricalPlotSpace space)
	{
		return seriesSegments
			.Zip(vector.Series, (a, b) => (segments: a, label: b.Label))
			.Where(x => x.segments.Any() && x.label != null)
			.Select(x => (segments: x.segments, label: x.label))
			.Select(x => FullSeriesLabelModule.PlaceFullSeriesLabelVertical(x.segments, x.label, space))
			.OrderByDescending(x => x.Bounds.Y)
			.Aggregate(map, (a, x) =>
			{
				if (!x.IsManual)
				{
					x = x.Offset(CollisionModule.OffsetToAvoidCollisions(a, Vector.Up, b => b is LabelMapElement, new[] { x.BoundingBox }));
				}

				return a.Add(x);
			});
	}
	/// <summary>
	/// Returns the package unchanged unless both the space and the vector are vertical categorical.
	/// Points are computed once and then feed the series geometry, markers and labels.
	/// </summary>
	public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
	{
		if (vectorPackage.Space is not VerticalCategoricalPlotSpace space)
		{
			return vectorPackage;
		}

		if (vectorPackage.PlotVector is not PlotVectorVertical vector)
		{
			return vectorPackage;
		}

		Rectangle bounds = space.Bounds;
		// Thickness of the origin line, passed on to AreaModule.CreateSeries when building the
		// series geometry.
		double verticalAxisThickness = AxisModule.GetOriginThickness(new PlotGuides(bounds.Left, space.Origo.X, bounds.Right, PlotCutAway.FromSpace(space)), vector.CategoryAxis, vector.OrigoLine);

		ValuePointContainerStacked<AreaPoint> allDataPoints = CalculateAllDataPoints(vector, space, plotPackage.Info);

		ImmutableArray<AxisBreakVisual> axisBreaks = vector.GetAxisBreakVisuals();

		ImmutableArray<ImmutableArray<SeriesSegmentData>> series = AreaModule.CreateSeries(allDataPoints, space, verticalAxisThickness, ChartDirection.Vertical);

		IPlotArrangeMap newMap = vectorPackage.ArrangeMap;
		var newPlot = new AreaPlotMapElement(series, allDataPoints, bounds);

		newMap = newMap.Add(newPlot);
		newMap = ArrangeMarkers(newMap, allDataPoints);

		IPlotArrangeMap labelMap = PlotArrangeMap.Empty;
		IPlotArrangeMap seriesLabelMap = SeriesLabelModule.CreateVerticalSeriesLabels(allDataPoints, axisBreaks, plotPackage.Info);

		labelMap = labelMap.Merge(seriesLabelMap);
		// The container's own map is merged after the series labels.
		IPlotArrangeMap remainingLabelMap = allDataPoints.ArrangeMap;

		labelMap = labelMap.Merge(remainingLabelMap);

		labelMap = LayoutFullSeriesLabels(labelMap, series, vector, space);
		labelMap = labelMap.Merge(newMap);
		// Total labels are pushed along Vector.Right, the direction in which stack values grow in
		// this layout.
		labelMap = SeriesLabelModule.PushTotalLabels(labelMap, Vector.Right);
		// Auxiliaries come after every label and plot element has been merged, so they are
		// arranged against the complete map.
		labelMap = ArrangeAuxiliaries(labelMap, plotPackage, vectorPackage, allDataPoints);
		labelMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(labelMap, vectorPackage);

		return vectorPackage with { ArrangeMap = labelMap };
	}

	/// <summary>
	/// The range comes from the running sum of signed proportions in each category, with min and
	/// max starting at 0. Values 3 and -1 give 0.75 then 0.5, so min 0 and max 0.75. Values -2 and
	/// -2 give min -1 and max 0.
	/// </summary>
	public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
	{
		double maxValue = 0;
		double minValue = 0;

		foreach (Category category in vector.Categories)
		{
			double categoryTotalValue = category.DataPoints.Sum(x => Math.Abs(x.DataPoint ?? 0));

			double stackValue = 0;
			foreach (ChartDataPoint valuePoint in category.DataPoints)
			{
				if (valuePoint.DataPoint != null && !DoubleExtensions.IsCloseTo(categoryTotalValue, 0))
				{
					double value = valuePoint.DataPoint.Value;
					stackValue += value / categoryTotalValue;

					minValue = Math.Min(minValue, stackValue);
					maxValue = Math.Max(maxValue, stackValue);
				}
			}
		}

		// When no category contributes any value, the range falls back to 0 to 1.
		if (DoubleExtensions.IsCloseTo(maxValue, 0) && DoubleExtensions.IsCloseTo(minValue, 0))
		{
			maxValue = 1;
		}

		return (minValue, maxValue);
	}
}
