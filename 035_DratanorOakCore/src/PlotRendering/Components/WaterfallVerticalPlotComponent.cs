/*
 * Lays out a waterfall chart whose bars run along the horizontal value axis, with categories
 * placed down the rows of a matrix. Arrange is the entry point. It computes each category's
 * stacked bar rectangles and total labels, then passes the resulting value points through series
 * map elements, axis breaks, clipping markers, series labels and auxiliaries, threading one
 * arrange map through every step. CalculateMinMax, CalculateAuxiliaryWidth and CalculateAxisBreak
 * serve axis setup: the value range, the room total labels need beyond the axis ends, and an
 * optional axis break. The component keeps no fields, so the single Instance is shared and every
 * input arrives through parameters.
 */
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.PlotRendering.Components;

using Grunt.Chromatics;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Rectangle = Dratanor.Library.Geometry.Rectangle;
using Microsoft.Extensions.DependencyInjection;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification;
using Dratanor.Library.Geometry;
using Size = Dratanor.Library.Geometry.Size;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.PlotRendering.Axes;
using System.Runtime.CompilerServices;
using Point = Dratanor.Library.Geometry.Point;
using Dratanor.Oak.Core.Enums;

/***********************************************************/
namespace Dratanor.Oak.Core.PlotRendering.Components;
/***********************************************************/
public sealed class WaterfallVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical {
	/**************************************************/
	public static readonly WaterfallVerticalPlotComponent Instance = new();

	/// <summary>
	/// Share of the safe cell height a bar takes when its size is automatic; a safe height of 40
	/// gives a 30-high bar.
	/// </summary>
	private const double c_automaticRelative = 0.75;
	/// <summary>
	/// Fixed bar height used for FitToContent, whatever the cell size.
	/// </summary>
	private const double c_defaultHeight = 60;
	/// <summary>
	/// Gap between a stack end and its total label; CalculateAuxiliaryWidth reserves the same gap,
	/// so labels placed here fit the room reserved there.
	/// </summary>
	private const double c_totalLabelMargin = 4;

	/// <summary>
	/// Private, so the shared Instance is the only object; with no fields, sharing it carries
	/// nothing between calls.
	/// </summary>
	private WaterfallVerticalPlotComponent() { }

	/// <summary>
	/// Arranges the vector's auxiliaries in the order and clusters AuxiliaryModule gives, passing
	/// the map from one to the next. A cluster with more than one member is arranged only when its
	/// first member is a StackedValueJumpAuxiliary. Other multi-member clusters and unknown single
	/// types leave the map unchanged.
	/// </summary>
	private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<BarPoint> valuePoints) {
		// Auxiliaries are read only from categorical vectors; any other vector gets the map back
		// untouched.
		if (vectorPackage.PlotVector is not ICategoricalPlotVector vector) {
			return arrangeMap;
		}

		foreach (var clusteredAuxiliary in AuxiliaryModule.OrderAndClusterAuxiliaries(vector)) {
			var currentAuxiliary = clusteredAuxiliary.FirstOrDefault();
			// Skip(1).Any() tests for a second member without counting the whole cluster.
			arrangeMap = (clusteredAuxiliary.Skip(1).Any(), currentAuxiliary) switch
			{
				(true, StackedValueJumpAuxiliary) => StackedValueJumpVerticalComponent.Instance.ArrangeCluster(clusteredAuxiliary, plotPackage, vectorPackage, arrangeMap),
				(true, _) => arrangeMap,
				(false, StackedCagrAuxiliary auxiliary) => StackedCagrVerticalComponent.Instance.Arrange(auxiliary, plotPackage, vectorPackage, arrangeMap),
				(false, StackedValueJumpAuxiliary auxiliary) => StackedValueJumpVerticalComponent.Instance.Arrange(auxiliary, plotPackage, vectorPackage, arrangeMap),
				(false, LevelDifferenceAuxiliary auxiliary) => LevelDifferenceVerticalComponent.FromBarPoint(valuePoints).Arrange(auxiliary, plotPackage, vectorPackage, arrangeMap),
				(false, ValueLineAuxiliary auxiliary) => ValueLineVerticalComponent.Instance.Arrange(auxiliary, plotPackage, vectorPackage, arrangeMap),
				(false, ConnectorAuxiliary auxiliary) => ConnectorVerticalComponent.Instance.Arrange(auxiliary, vectorPackage, valuePoints, arrangeMap, true),
				_ => arrangeMap,
			};
		}

		return arrangeMap;
	}

	/// <summary>
	/// Wraps each bar of one category in a series map element. The empty flag is set for the whole
	/// category when its values, with nulls as zero, sum to about zero: values 5 and -5 mark every
	/// bar of the category empty.
	/// </summary>
	private static IEnumerable<WaterfallSeriesMapElement> ArrangeCategory(CategoryData<BarPoint> category, VerticalOriginClipper originClipper, ImmutableArray<AxisBreakVisual> axisBreakVisuals, double origin) {
		var empty = category.Values.Sum(c => c.Value ?? 0).IsCloseTo(0);
		return category.Values.Select(barPoint => new WaterfallSeriesMapElement(
			barPoint,
			empty,
			IsCrossing(barPoint, originClipper, origin),
			ChartDirection.Horizontal,
			originClipper,
			axisBreakVisuals
		));
	}

	/// <summary>
	/// Walks the waterfall categories and collects all bar points and clipping events into one
	/// container and tracker, which CalculatePointsForCategory extends and hands back for each
	/// category. Categories with invalid cell guides are skipped and add nothing.
	/// </summary>
	private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculateAllDataPoints(PlotVectorVertical vector, ChartFlowDirection direction, VerticalCategoricalPlotSpace space, Oak.Core.Elements.IMatrixInfoProvider info) {
		var valuePoints = new ValuePointContainerStacked<BarPoint>(ValuePointOrderingMode.Category);
		var clippingTracker = new ClippingTracker();
		var categories = vector.Categories.OfType<WaterfallCategory>();
		// Reversing the walk for right-to-left flow changes the order in which points are added to
		// the category-ordered container.
		if (direction == ChartFlowDirection.RightToLeft) {
			categories = categories.Reverse();
		}

		foreach (var category in categories) {
			var cellGuides = CalculateCellGuidesForCategory(category, info);
			if (!cellGuides.IsValid) {
				continue;
			}

			(valuePoints, clippingTracker) = CalculatePointsForCategory(space, category.Offset, cellGuides, category, valuePoints, clippingTracker);
		}

		return (valuePoints, clippingTracker);
	}

	/// <summary>
	/// Takes the top of the category's first row and adds the height of every row it spans: index 2
	/// with span 3 sums rows 2, 3 and 4.
	/// </summary>
	private static VerticalCellGuides CalculateCellGuidesForCategory(WaterfallCategory category, Oak.Core.Elements.IMatrixInfoProvider info) {
		var index = category.Index;
		var top = info.GetRowTop(index);
		var categoryHeight = Enumerable.Range(index, category.ChartDirectionSpan).Sum(x => info.GetRowHeight(x));
		var bottom = top + categoryHeight;

		return new VerticalCellGuides(top, bottom, category.Margin);
	}

	/// <summary>
	/// Turns one data point into a start position and length on the value axis. The segment starts
	/// at the category offset plus the running positive or negative mark, chosen by the value's
	/// sign, and ends the value further on. With offset 10, positive mark 5 and value 3, it runs
	/// from the position of 15 to that of 18; Min and Max keep the length positive for negative
	/// values. The bool is false only when both ends are clipped at the same location, so a bar
	/// spanning the whole visible range still counts.
	/// </summary>
	private static (bool, double, double) CalculateDataPointLocation(ChartDataPoint dp, VerticalCategoricalPlotSpace space, double previousTop, ValueStack stack, ClippingTracker clippingTracker) {
		var value = dp.DataPoint!.Value;
		var mark = dp.DataPoint!.GetValueOrDefault() >= 0 ? stack.PositiveMark : stack.NegativeMark;
		var (valueFrom, valueFromClipping) = space.ValueClippedPosition(previousTop + mark);
		// Every clipped end is registered, so Arrange can add axis clipping markers later.
		if (valueFromClipping != ClippingLocation.None) {
			clippingTracker.RegisterClipping(valueFromClipping);
		}

		var (valueTo, valueToClipping) = space.ValueClippedPosition(previousTop + mark + value);
		if (valueToClipping != ClippingLocation.None) {
			clippingTracker.RegisterClipping(valueToClipping);
		}

		var markTo = Math.Min(valueFrom, valueTo);
		var markLength = Math.Max(valueFrom, valueTo) - markTo;
		return ((valueFromClipping == ClippingLocation.None && valueToClipping == ClippingLocation.None) || valueFromClipping != valueToClipping, markTo, markLength);
	}

	/// <summary>
	/// Finds the smallest dip over all categories; if any category lacks a positive dip, there is
	/// no break. A break is made only when that dip times the resolution exceeds 25: a dip of 10 at
	/// resolution 3 gives 30 and a break from 0 to 10.
	/// </summary>
	private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorVertical vector, double resolution, AxisBreakKey key) {
		const int minimumMaxConstant = 25;
		var categoryDips = vector.Categories.Cast<WaterfallCategory>().Select(c => c.CalculateDipValue());
		if (!categoryDips.Any() || !categoryDips.All(x => x.GreaterThan(0))) {
			return null;
		}

		var minimumDip = categoryDips.Min();
		var minmumMax = minimumDip * resolution;
		return minmumMax > minimumMaxConstant
			? new AxisBreak(key, 0, minimumDip, minimumMaxConstant)
			: null;
	}

	/// <summary>
	/// Builds the bars of one category as a stack starting at the category's offset. Data points
	/// without a value or without a bar style are skipped and do not move the stack.
	/// </summary>
	private static (ValuePointContainerStacked<BarPoint>, ClippingTracker) CalculatePointsForCategory(VerticalCategoricalPlotSpace space, double previousTop, VerticalCellGuides cellGuides, WaterfallCategory category, ValuePointContainerStacked<BarPoint> container, ClippingTracker clippingTracker) {
		var stack = new ValueStack();

		// The key comes from the first data point even if that point is skipped later; a category
		// with no points gets StructureDimensionKey.Empty.
		var categoryKey = category.DataPoints.FirstOrDefault()?.SeriesSyntaxNodePath.GetPlotCategoryKey() ?? StructureDimensionKey.Empty;
		foreach (var dp in category.DataPoints) {
			if (dp.DataPoint is null || dp.Style is not BarPlotElementStyle style) {
				continue;
			}

			var (valid, markTo, markLength) = CalculateDataPointLocation(dp, space, previousTop, stack, clippingTracker);

			if (valid) {
				// The bar is centred in the safe part of the cell: with TopSafe 10, BottomSafe 50
				// and height 30, it starts at 15.
				var height = GetHeight(style.Size, cellGuides);
				var bottom = cellGuides.TopSafe + ((cellGuides.BottomSafe - cellGuides.TopSafe) - height) / 2;

				var bounds = new Rectangle(markTo, bottom, markLength, height);
				var seriesKey = dp.TryGetSeriesKey();
				var barPoint = new BarPoint(bounds, style, dp.Label, dp.CategoryIndex, dp.SeriesIndex, categoryKey, seriesKey, dp.DataPoint.Value, dp.SeriesSyntaxNodePath);
				container.Add(barPoint);
			}

			// The value is pushed even when the bar was clipped away, so later segments still
			// start where this one ends.
			stack.Push(dp.DataPoint.Value);
		}

		// Total labels sit at the ends of the negative and positive stacks and are dropped when
		// that end is clipped.
		if (category.NegativeTotalChartLabel is { } neg && CreateWaterfallTotalLabel(neg, previousTop + stack.NegativeMark, stack.NegativeMark, space, cellGuides) is { } negMap) {
			container.Add(negMap);
		}

		if (category.PositiveTotalChartLabel is { } pos && CreateWaterfallTotalLabel(pos, previousTop + stack.PositiveMark, stack.PositiveMark, space, cellGuides) is { } posMap) {
			container.Add(posMap);
		}

		return (container, clippingTracker);
	}

	/// <summary>
	/// Places a total label beside a stack end, separated by labelMargin. It goes to the left when
	/// the segment value is negative and to the right otherwise, and is centred vertically in the
	/// full cell rather than its safe part. Returns null when the end lies outside the plotted
	/// range.
	/// </summary>
	private static LabelMapElement? CreateWaterfallTotalLabel(ChartLabel label, double totalValue, double segmentValue, VerticalCategoricalPlotSpace space, VerticalCellGuides cellGuides, double labelMargin = c_totalLabelMargin) {
		var valueClipped = space.HorizontalClippedPosition(totalValue);
		if (valueClipped.ClippingLocation != ClippingLocation.None) {
			return null;
		}

		var size = label.Size;
		var mapValue = valueClipped.Position;
		var offset = segmentValue < 0 ? mapValue - labelMargin - size.Width : mapValue + labelMargin;

		var vertical = cellGuides.Top + (cellGuides.Height - size.Height) / 2;
		var bounds = new Rectangle(offset, vertical, size.Width, size.Height);
		// For manual relative placement, the box is moved by the manual offset and anchored to the
		// middle of the stack end. The flag passed to LabelAnchoring is true when that offset
		// points toward the side the label was placed on.
		if (label.LabelPlacement is LabelPlacementManualRelative manual) {
			var anchorOrientation = segmentValue < 0 ? -1 : 1;
			var anchorv = new Point(mapValue, vertical + size.Height / 2);

			bounds = bounds.Offset(manual.Offset);
			var anchoring = LabelAnchoring.Create(anchorv, bounds, Dratanor.Library.Geometry.Vector.Dot(manual.Offset, Dratanor.Library.Geometry.Vector.Right * anchorOrientation) > 0);
			return LabelMapElement.Create(label, bounds).WithAnchoring(anchoring);
		}

		return LabelMapElement.Create(label, bounds);
	}

	/// <summary>
	/// Resolves the bar's thickness across the row. Absolute sizes are capped at the safe height.
	/// Relative sizes are percentages, so 50 with a safe height of 40 gives 20. An unset state
	/// throws.
	/// </summary>
	private static double GetHeight(ModableLength size, VerticalCellGuides verticalGuides) {
		return size.State switch {
			ModableLengthState.Automatic => c_automaticRelative * verticalGuides.HeightSafe,
			ModableLengthState.FitToContent => c_defaultHeight,
			ModableLengthState.Absolute => Math.Min(size.Length, verticalGuides.HeightSafe),
			ModableLengthState.Relative => (size.Length / 100) * verticalGuides.HeightSafe,
			ModableLengthState.FitToSize => verticalGuides.HeightSafe,
			_ => throw new InvalidOperationException("State must be set"),
		};
	}

	/// <summary>
	/// True when the bar reaches past both edges of the origin line, including its thickness. With
	/// origin 100 and thickness 2, a bar from 90 to 110 crosses, but one from 99.5 to 110 does not.
	/// </summary>
	private static bool IsCrossing(BarPoint barPoint, VerticalOriginClipper originClipper, double origin) {
		return (barPoint.Bounds.Left < origin - originClipper.OriginThickness / 2) && (barPoint.Bounds.Right > origin + originClipper.OriginThickness / 2);
	}

	/**************************************************/
	public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage) {
		// Only vertical categorical spaces with vertical plot vectors are arranged; anything else
		// is returned as given.
		if (vectorPackage.Space is not VerticalCategoricalPlotSpace space || vectorPackage.PlotVector is not PlotVectorVertical vector) {
			return vectorPackage;
		}

		var plotGuides = new PlotGuides(space.Bounds.Left, space.Origo.X, space.Bounds.Right, PlotCutAway.FromSpace(space));
		var originClipper = VerticalOriginClipper.Create(plotGuides, vector.CategoryAxis, vector.OrigoLine, vector.AxisBreakColor);
		// A missing waterfall direction throws rather than falling back to a default flow.
		var direction = vector.WaterfallDirection ?? throw new InvalidOperationException("Plot vector is missing the waterfall direction attribute.");
		var (valuePoints, clippingTracker) = CalculateAllDataPoints(vector, direction, space, plotPackage.Info);

		//Layer +1: Map entries
		var arrangeMap = vectorPackage.ArrangeMap;
		arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);
		var axisBreaks = vector.GetAxisBreakVisuals();
		var valueMapEntries = valuePoints.Categories.SelectMany(category => ArrangeCategory(category, originClipper, axisBreaks, space.Origo.X));

		// Axis breaks below are arranged from these same series map elements, so they must come
		// after them.
		arrangeMap = arrangeMap.AddRange(valueMapEntries);

		//Layer +2: Map break entries
		var axisBreakPackages = AxisBreakModule.ArrangeAxisBreaks(valueMapEntries, space, space.ValueAxis, ChartDirection.Horizontal, vector.GetVisuals());

		arrangeMap = arrangeMap.AddRange(axisBreakPackages);

		// Clipping markers come from the tracker filled while the bar points were computed.
		arrangeMap = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, space.Bounds);

		var seriesLabels = SeriesLabelModule.CreateVerticalSeriesLabels(valuePoints, plotGuides.Origin, axisBreaks);

		arrangeMap = arrangeMap.Merge(seriesLabels);
		arrangeMap = FullSeriesLabelModule.CreateFullSeriesLabels(arrangeMap, valuePoints, vector, space);
		// Total labels are pushed along Vector.Right only after every series label has been added
		// to the map.
		arrangeMap = SeriesLabelModule.PushTotalLabels(arrangeMap, Dratanor.Library.Geometry.Vector.Right);
		// Auxiliaries are arranged on a map that already holds bars and labels, and their shapes
		// follow them.
		arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);
		arrangeMap = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(arrangeMap, vectorPackage);
		return vectorPackage with { ArrangeMap = arrangeMap };
	}

	/// <summary>
	/// Works out how far total labels stick out beyond the axis ends. It starts from the unclipped
	/// positions of the axis minimum and maximum. Each category's waterfall minimum and maximum,
	/// when unclipped, is widened by its negative or positive total label width. With the minimum
	/// at 0, a stack end at 20 and a 30-wide label, the bound reaches -10, so 10 is reserved on the
	/// left.
	/// </summary>
	public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis) {
		var minPosition = axis.CalculateUnclippedPosition(axis.MinValue);
		var maxPosition = axis.CalculateUnclippedPosition(axis.MaxValue);
		var min = minPosition;
		var max = maxPosition;
		foreach (var category in vector.Categories.Cast<WaterfallCategory>()) {
			var (minValue, maxValue) = PlotComponentResources.CalculateWaterfallMinMax(category);

			var (leftValue, leftClippingLocation) = axis.CalculateClippedPosition(minValue);
			if (leftClippingLocation == ClippingLocation.None) {
				var leftLabelWidth = LabelRenderingResource.CalculateTotalLabelWidth(category.NegativeTotalChartLabel, c_totalLabelMargin);
				var minBound = leftValue - leftLabelWidth;
				min = Math.Min(min, minBound);
			}

			var (rightValue, rightClippingLocation) = axis.CalculateClippedPosition(maxValue);
			if (rightClippingLocation == ClippingLocation.None) {
				var rightLabelWidth = LabelRenderingResource.CalculateTotalLabelWidth(category.PositiveTotalChartLabel, c_totalLabelMargin);
				var maxBound = rightValue + rightLabelWidth;
				max = Math.Max(max, maxBound);
			}
		}

		// Clamped at zero, so labels that stay inside the axis range reserve nothing.
		var left = Math.Max(0, minPosition - min);
		var right = Math.Max(0, max - maxPosition);
		return new(left, right);
	}

	/// <summary>
	/// Only the vector's first axis break decides the result. Legacy mode uses category dips.
	/// Manual mode resolves a break from the matrix-based minimum size and the data range. Any
	/// other mode gives no break.
	/// </summary>
	public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution, Oak.Core.Elements.IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue) {
		var firstAxisBreak = vector.AxisBreaks.First();
		switch (firstAxisBreak.State) {
			case AxisBreakMode.Legacy:
				return CalculateLegacyAxisBreak(vector, resolution, firstAxisBreak.AxisBreakKey);

			case AxisBreakMode.Manual:
				var minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, firstAxisBreak, ChartDirection.Vertical);
				return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<WaterfallCategory>().ToImmutableArray(), firstAxisBreak, resolution, minimumSize, dataMinValue, dataMaxValue);

			default:
				return null;
		}
	}

	/// <summary>
	/// Both bounds start at zero, so the range always includes zero, and each category's stacked
	/// range is shifted by its offset. A category at offset 50 stacking from -10 to 20 gives 40 to
	/// 70; alone, it yields 0 to 70.
	/// </summary>
	public (double, double) CalculateMinMax(ICategoricalPlotVector vector) {
		var min = 0.0;
		var max = 0.0;
		foreach (var category in vector.Categories.Cast<WaterfallCategory>()) {
			var (cmin, cmax) = PlotComponentResources.CalculateStackedMinMax(category);
			min = Math.Min(min, cmin + category.Offset);
			max = Math.Max(max, cmax + category.Offset);
		}

		return (min, max);
	}
	/**************************************************/
}
