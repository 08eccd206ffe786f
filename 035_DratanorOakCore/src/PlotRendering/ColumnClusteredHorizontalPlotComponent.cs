/*
 * Lays out clustered column plots in which categories run along the horizontal category axis and
 * values map to vertical positions. Arrange computes one bar rectangle per data point in each
 * category cell (CalculateAllDataPoints, then CalculatePointsForCategory, then
 * CalculateDataPointLocation). It then merges bar elements, axis breaks, labels, clipping marks
 * and auxiliaries into the arrange map in that order. A single ClippingTracker is filled while the
 * bars are computed and read afterwards to add clipping visuals. The class also supplies the extra
 * space that outside labels need, axis break calculation and min/max values for the plot.
 */
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.Rendering;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering
{
	public sealed class ColumnClusteredHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
	{
		/// <summary>
		/// The class has no instance fields and its constructor is private, so all callers share
		/// this one instance.
		/// </summary>
		public static readonly ColumnClusteredHorizontalPlotComponent Instance = new ColumnClusteredHorizontalPlotComponent();
		/// <summary>
		/// Tolerance in plot units, so a bar whose end lies within a millionth of a plot bound is
		/// not treated as overflowing it.
		/// </summary>
		private const double c_clippingThreshold = 1e-6;

		private ColumnClusteredHorizontalPlotComponent()
		{
		}

		/// <summary>
		/// Flattens every bar of every category into one map; points whose label is null are
		/// dropped by ExceptNulls.
		/// </summary>
		private IPlotArrangeMap CreateLabels(ValuePointContainerClustered<BarPoint> valuePoints, ImmutableArray<AxisBreakVisual> axisBreak)
		{
			var labelElements = valuePoints
				.Categories.SelectMany(x => x.Values)
				.Select(x => CreateLabel(x, axisBreak))
				.ExceptNulls();

			return PlotArrangeMap.Create(labelElements);
		}

		/// <summary>
		/// Picks a label position from the label's placement type; returns null when the point
		/// carries no label, which includes labels removed because the bar end was clipped.
		/// </summary>
		private LabelMapElement CreateLabel(BarPoint dataPoint, ImmutableArray<AxisBreakVisual> axisBreak)
		{
			if (dataPoint.Label == null)
			{
				return null;
			}

			Rectangle rect = dataPoint.Bounds;
			double? value = dataPoint.Value;

			// Calculate label anchoring relative to bar
			(Point anchorPoint, var anchoringVector) = SeriesLabelModule.GetClusteredSeriesLabelAnchoring(dataPoint, ChartDirection.Horizontal);

			switch (dataPoint.Label.LabelPlacement)
			{
				case LabelPlacementManual labelPlacement:
				{
					// Measuring against infinite space gives the label's natural size, which
					// manual placement uses to size its bounds.
					Size desiredSize = ((Element)dataPoint.Label.Element).Measure(Size.Infinite).DesiredSize;
					Rectangle labelBounds = ManualPlacementModule.GetLabelBounds(rect, labelPlacement, desiredSize);
					LabelMapElement labelMapElement = LabelMapElement.Create(dataPoint.Label, labelBounds);

					// Label direction heuristic
					Vector barToLabel = labelMapElement.Bounds.Center - new Point(rect.Point.X + rect.Width / 2.0, rect.Point.Y);
					var labelAnchoring = LabelAnchoring.Create(anchorPoint, labelMapElement.Bounds, Vector.Dot(anchoringVector, barToLabel) > 0);

					return labelMapElement.WithAnchoring(labelAnchoring);
				}
				case LabelPlacementManualRelative place:
				{
					// The offset is relative to the computed anchor point, so the same dot-product
					// test can use the offset directly.
					Point labelPos = anchorPoint + place.Offset;
					LabelMapElement labelMapElement = LabelMapElement.Create(dataPoint.Label, labelPos);
					LabelAnchoring labelAnchoring = LabelAnchoring.Create(anchorPoint, labelMapElement.Bounds, Vector.Dot(anchoringVector, place.Offset) > 0.0);

					return labelMapElement.WithAnchoring(labelAnchoring);
				}
				case LabelPlacementManualInner place:
				{
					// XAcross and YAcross are fractions of the bar size; for a bar at (10, 20)
					// with width 8, XAcross 0.5 and YAcross 0 give the point (14, 20).
					double x = (dataPoint.Bounds.Point).X + (dataPoint.Bounds.Width * place.XAcross);
					double y = (dataPoint.Bounds.Point).Y + (dataPoint.Bounds.Height * place.YAcross);

					return LabelMapElement.Create(dataPoint.Label, new Point(x, y));
				}
				case LabelPlacementOutside _:
				{
					// A null value makes the comparison false, so points without a value get the
					// Top anchor, the same as negative values.
					VerticalAnchorPoint yPosition = value >= 0 ? VerticalAnchorPoint.Bottom : VerticalAnchorPoint.Top;
					// A zero-height strip as wide as the bar, at the anchor's Y position, so the
					// label sits just past the bar end.
					var domain = new Rectangle(rect.Left, anchorPoint.Y, rect.Width, 0.0);
					return dataPoint.Label.CreateLabelPoint(domain, HorizontalAnchorPoint.Center, yPosition);
				}
				default:
					// Places the label inside the bar bounds; when that yields no label point, the
					// fallback below uses the same outside-style placement as
					// LabelPlacementOutside.
					var result = dataPoint.Label.CreateLabelPoint(dataPoint.Bounds, HorizontalAnchorPoint.Center, dataPoint.Label.LabelPlacement.ToVerticalAnchorPoint(value));
					if (result != null)
					{
						return LabelRenderingResource.StyleLabelPointBackgroundFill(dataPoint, axisBreak, result);
					}
					else
					{
						VerticalAnchorPoint yPosition = value >= 0 ? VerticalAnchorPoint.Bottom : VerticalAnchorPoint.Top;
						var domain = new Rectangle(rect.Left, anchorPoint.Y, rect.Width, 0.0);
						return dataPoint.Label.CreateLabelPoint(domain, HorizontalAnchorPoint.Center, yPosition);
					}
			}
		}

		/// <summary>
		/// Fits count bars plus count - 1 gaps, each gap being gapPercentage of a bar width, into
		/// the available width; 100 units, 3 bars and a gap of 0.1 give 100 / 3.2 = 31.25.
		/// </summary>
		private double CalculateAutomaticWidth(double availableWidth, int count, double gapPercentage)
		{
			return availableWidth / (count + gapPercentage * (count - 1));
		}

		/// <summary>
		/// Absolute returns the length unchanged, and Relative takes a percentage of the automatic
		/// width (50 gives 31.25 * 50 / 100 = 15.625 in the example above); any other state throws.
		/// </summary>
		private double GetBarWidth(ModableLength userSize, double availableWidth, int count, double gapPercentage)
		{
			switch (userSize.State)
			{
				case ModableLengthState.Automatic:
				case ModableLengthState.FitToSize:
				case ModableLengthState.FitToContent:
					return CalculateAutomaticWidth(availableWidth, count, gapPercentage);

				case ModableLengthState.Absolute:
					return userSize.Length;

				case ModableLengthState.Relative:
					return userSize.Length * CalculateAutomaticWidth(availableWidth, count, gapPercentage) / 100d;
			}

			throw new ArgumentException("ModableLengthState invalid", "State");
		}

		/// <summary>
		/// Returns the gap as a fraction of a bar width: Automatic gives 0.1 and Relative 25 gives
		/// 0.25; any other state throws.
		/// </summary>
		private double GetGap(Oak.Core.Modification.ModableLength gap)
		{
			switch (gap.State)
			{
				case ModableLengthState.Automatic:
					return 0.1;

				case ModableLengthState.Relative:
					return gap.Length / 100;

				default:
					throw new ArgumentException("Illegal argument state", "gap");
			}
		}

		private ClusteredBarSeriesElementGizmoSource GetGizmoSourceForValue(BarPoint value)
		{
			return new ClusteredBarSeriesElementGizmoSource(value, ChartDirection.Horizontal);
		}

		/// <summary>
		/// Returns the package unchanged unless both the space and the vector are horizontal
		/// categorical ones; otherwise it builds the map in an order where axis breaks need the bar
		/// elements and auxiliaries need the computed points.
		/// </summary>
		public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
		{
			if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
			{
				return vectorPackage;
			}

			if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
			{
				return vectorPackage;
			}

			// Guides run from the plot bottom through the origin to the top, so the clipper can
			// clamp bars at the origin line.
			PlotGuides guides = new PlotGuides(space.Bounds.Bottom, space.Origo.Y, space.Bounds.Top, PlotCutAway.FromSpace(space));
			var clipper = HorizontalOriginClipper.Create(guides, vector.CategoryAxis, vector.OrigoLine);
			Oak.Core.Modification.ModableLength gap = vector.GetAttribute<Oak.Core.Modification.ModableLength>("Attribute_ClusteredColumn_Gap");

			IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;
			// This pass also fills the clipping tracker that is used further down to add the axis
			// clipping elements.
			var (valuePoints, clippingTracker) = CalculateAllDataPoints(space, vector, gap);
			arrangeMap = arrangeMap.Merge(valuePoints.ArrangeMap);

			// Generate elements
			var axisBreaks = vector.GetAxisBreakVisuals();
			// Each bar element is given the axis break visuals and the origin clipper, so breaks
			// and clipping are applied per bar.
			var barElements = valuePoints.Series
				.SelectMany(s => s.Values)
				.Select(bp => new ClusteredBarSeriesMapElement(bp, axisBreaks, GetGizmoSourceForValue(bp), clipper));

			arrangeMap = arrangeMap.AddRange(barElements);

			// Arrange axis breaks
			IPlotArrangeMap axisBreakArrangeMap = AxisBreakResources.ArrangeAxisBreaks<IBreakableBarMapElement>(barElements,
				space.Bounds,
				space.ValueAxis,
				space.Origo.Y,
				ChartDirection.Horizontal,
				vector.GetVisuals());

			arrangeMap = arrangeMap.Merge(axisBreakArrangeMap);

			// Arrange labels
			arrangeMap = arrangeMap.Merge(CreateLabels(valuePoints, axisBreaks));

			arrangeMap = arrangeMap.AddRange(vector.ArrangeAxisClipping(clippingTracker, space.Bounds));

			// ============================================================================================================================
			// AUXILIARY
			// ============================================================================================================================
			arrangeMap = ArrangeAuxiliaries(arrangeMap, plotPackage, vectorPackage, valuePoints);

			return vectorPackage with { ArrangeMap = arrangeMap };
		}

		/// <summary>
		/// Each auxiliary component receives the current map and returns a new one, so later
		/// auxiliaries are added on top of earlier ones.
		/// </summary>
		private static IPlotArrangeMap ArrangeAuxiliaries(IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerClustered<BarPoint> valuePoints)
		{
			if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
			{
				return arrangeMap;
			}

			foreach (var clusteredAux in AuxiliaryModule.OrderAndClusterAuxiliaries(vector))
			{
				var firstAux = clusteredAux.FirstOrDefault();

				// For now, value jump is the only kind of clustered auxiliary
				if (clusteredAux.Skip(1).Any())
				{
					if (firstAux is ClusteredValueJumpAuxiliary)
					{
						arrangeMap = ClusteredValueJumpHorizontalComponent
							.FromBarPoint(valuePoints)
							.ArrangeCluster(clusteredAux, plotPackage, vectorPackage, arrangeMap);
					}

					continue;
				}

				// Single auxiliaries are dispatched by type, and types not listed here add nothing
				// to the map.
				switch (firstAux)
				{
					case ClusteredValueJumpAuxiliary valJump:
						arrangeMap = ClusteredValueJumpHorizontalComponent.FromBarPoint(valuePoints).Arrange(valJump, plotPackage, vectorPackage, arrangeMap);
						break;

					case LevelDifferenceAuxiliary diffAux:
						arrangeMap = LevelDifferenceHorizontalComponent.FromBarPoint(valuePoints).Arrange(diffAux, plotPackage, vectorPackage, arrangeMap);
						break;

					case ClusteredCagrAuxiliary cagrAux:
						arrangeMap = ClusteredCagrHorizontalComponent.FromBarPoint(valuePoints).Arrange(cagrAux, vectorPackage, arrangeMap);
						break;

					case ValueLineAuxiliary valuelineAux:
						arrangeMap = ValueLineHorizontalComponent.Instance.Arrange(valuelineAux, plotPackage, vectorPackage, arrangeMap);
						break;
				}
			}

			return arrangeMap;
		}

		/// <summary>
		/// Finds how far outside labels and value jumps reach beyond the positions of the axis min
		/// and max values, and returns those overhangs as the space needed on each side.
		/// </summary>
		public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
		{
			double minValuePosition = axis.CalculateUnclippedPosition(axis.MinValue);
			double maxValuePosition = axis.CalculateUnclippedPosition(axis.MaxValue);

			// For label precision, only consider outside labels
			var labelAndValues = vector.Categories
				.SelectMany(x => x.DataPoints)
				.Where(x => x.DataPoint.HasValue && x.Label != null)
				.Select(x => (x.Label, x.DataPoint.Value))
				.Where(x => x.Label.LabelPlacement is LabelPlacementOutside && !axis.IsClipped(x.Value));

			// Starting from the axis extremes means that only labels reaching past them add space.
			double topValue = minValuePosition;
			double bottomValue = maxValuePosition;

			foreach ((ChartLabel label, double value) in labelAndValues)
			{
				double valuePosition = axis.CalculateUnclippedPosition(value);
				double labelHeight = LabelRenderingResource.CalculateTotalLabelHeight(label, 2.0);
				// Negative values push the top extent down by the label height and others push the
				// bottom extent up; with maxValuePosition 200, a positive value at 190 and a
				// 20-unit label, bottomValue becomes 210 and belowSize becomes 10.
				if (value < 0)
				{
					topValue = Math.Min(topValue, valuePosition - labelHeight);
				}
				else
				{
					bottomValue = Math.Max(bottomValue, valuePosition + labelHeight);
				}
			}

			foreach (var auxiliary in vector.Auxiliaries)
			{
				// For now, value jump is the only clustered auxiliary
				switch (auxiliary)
				{
					case ClusteredValueJumpAuxiliary valueJump:
						(_, double outAux) = ClusteredValueJumpHorizontalComponent.CalculateSpacing(valueJump, vector, axis);
						bottomValue = Math.Max(bottomValue, outAux);
						break;
				}
			}

			// Clamped at zero, so labels that stay inside the axis range add no space.
			double aboveSize = Math.Max(0, minValuePosition - topValue);
			double belowSize = Math.Max(0, bottomValue - maxValuePosition);

			return new AuxiliarySpacing(aboveSize, belowSize);
		}

		/// <summary>
		/// The first pass keeps only categories for which the axis returns a cell, and the second
		/// pass lays out those whose guides are valid; Dictionary.Add throws if a category appears
		/// twice.
		/// </summary>
		private (ValuePointContainerClustered<BarPoint> container, ClippingTracker clippingTracker) CalculateAllDataPoints(HorizontalCategoricalPlotSpace space, PlotVectorHorizontal vector, Oak.Core.Modification.ModableLength gap)
		{
			var valuePoints = new ValuePointContainerClustered<BarPoint>();

			Dictionary<Category, HorizontalCellGuides> cellGuides = new Dictionary<Category, HorizontalCellGuides>();
			var clippingTracker = new ClippingTracker();

			// Calculate category positions
			foreach (Category category in vector.Categories)
			{
				_ = category.ChartDirectionSpan;

				if (space.CategoryAxis.GetCell(category.Index) is { } cell)
				{
					double start = cell.Start;
					double end = cell.End;
					HorizontalCellGuides guides = new(start, end, category.Margin);
					cellGuides.Add(category, guides);
				}
			}

			double gapPercentage = GetGap(gap);

			foreach (var kvp in cellGuides)
			{
				if (kvp.Value.IsValid)
				{
					(valuePoints, clippingTracker) = CalculatePointsForCategory(space, kvp.Key, valuePoints, kvp.Value, gapPercentage, clippingTracker);
				}
			}

			return (valuePoints, clippingTracker);
		}

		/// <summary>
		/// A missing value is treated as 0, giving a zero-length bar at the origin with no label.
		/// The bar spans from the origin to the value position and is then clamped to the plot
		/// bounds.
		/// </summary>
		private static (bool isLabel, double position, double barLength) CalculateDataPointLocation(ChartDataPoint dp, HorizontalCategoricalPlotSpace space, ClippingTracker clippingTracker)
		{
			double value = dp.DataPoint ?? 0;
			double originalY = space.Origo.Y;
			double toBase = space.ValueUnclippedPosition(value);

			// Get clipping location
			ClippingLocation clippingLocation = space.ValueAxis.CalculateClippingLocation(value);
			if (clippingLocation != ClippingLocation.None)
			{
				clippingTracker.RegisterClipping(clippingLocation);
			}

			// Get label placement for data point context
			ILabelPlacement labelPlacement = dp.Label?.LabelPlacement;

			// For origin 100 and value position 250, barTop is 100 and barLength is 150, whichever
			// of the two is larger.
			double barTop = Math.Min(originalY, toBase);
			double barLength = Math.Max(originalY, toBase) - barTop;

			double plotBottom = space.Bounds.Bottom;
			double plotTop = space.Bounds.Top;
			bool isLabel = dp.DataPoint.HasValue;

			// Clamp bar lower bound
			if (barTop + barLength > plotBottom + c_clippingThreshold)
			{
				bool shouldApplyLabel = labelPlacement is LabelPlacementOutside && value < 0 ? false : barTop < plotBottom;
				isLabel = shouldApplyLabel;
				barLength = Math.Max(plotBottom - barTop, 0);
				barTop = Math.Min(plotBottom, barTop);
			}

			// Clamp upper bound
			if (barTop < plotTop - c_clippingThreshold)
			{
				bool shouldApplyLabel = labelPlacement is LabelPlacementOutside && value >= 0 ? false : barTop + barLength > plotTop;
				isLabel = shouldApplyLabel;

				barLength = Math.Max(barTop + barLength - plotTop, 0);
				barTop = plotTop;
			}

			return (isLabel, barTop, barLength);
		}

		/// <summary>
		/// Every bar in a category takes the size setting of the category's first data point; First
		/// throws when the category has no data points.
		/// </summary>
		private (ValuePointContainerClustered<BarPoint> valuePointContainerClustered, ClippingTracker clippingTracker) CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, Category category, ValuePointContainerClustered<BarPoint> container, HorizontalCellGuides guides, double gapPercentage, ClippingTracker clippingTracker)
		{
			// Decide width of columns
			Oak.Core.Modification.ModableLength userSize = ((BarPlotElementStyle)Enumerable.First<ChartDataPoint>(category.DataPoints).Style).Size;
			int dataPointCount = category.DataPoints.Length;
			double width = GetBarWidth(userSize, guides.WidthSafe, dataPointCount, gapPercentage);

			// Get left bound
			double barLeft = guides.LeftSafe + guides.WidthSafe / 2.0 - (width * (dataPointCount + gapPercentage * (dataPointCount - 1))) / 2.0;

			// Decide gap distance
			double gap = width * gapPercentage;
			foreach (ChartDataPoint dp in category.DataPoints)
			{
				// Points without a bar style are skipped without advancing barLeft, although they
				// still count towards the width computed above.
				if (dp.Style is BarPlotElementStyle seriesStyle)
				{
					// Calculate chart data point location
					(bool isLabel, double barTop, double barLength) = CalculateDataPointLocation(dp, space, clippingTracker);

					// Pack up data point
					ChartLabel labelToDisplay = isLabel ? dp.Label : null;
					double value = dp.DataPoint ?? 0;
					BarPoint barPoint = new BarPoint(new Rectangle(barLeft, barTop, width, barLength),
						seriesStyle,
						labelToDisplay,
						dp.CategoryIndex,
						dp.SeriesIndex,
						value,
						dp.SeriesSyntaxNodePath
					);

					container.Add(barPoint);

					barLeft += width + gap;
				}
			}

			// Records clipping of the zero baseline once per category, so clipping marks also
			// appear when the origin itself falls outside the axis range.
			var baselineClippingLocation = space.ValueAxis.CalculateClippingLocation(0);
			if (baselineClippingLocation != ClippingLocation.None)
			{
				clippingTracker.RegisterClipping(baselineClippingLocation);
			}

			return (container, clippingTracker);
		}

		/// <summary>
		/// Takes the smallest non-null value, or 0 if there are none, and creates a break from 0 up
		/// to that value only when it is greater than 0.
		/// </summary>
		private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, AxisBreakKey key)
		{
			var minValue = vector.Categories
				.SelectMany(c => c.DataPoints)
				.Select(x => x.DataPoint)
				.ExceptNulls()
				.DefaultIfEmpty()
				.Min();

			if (minValue.GreaterThan(0))
			{
				return new AxisBreak(key, 0, minValue, 25.0);
			}

			return default;
		}

		public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
		{
			// Only the first configured axis break is used; First throws when the vector has none.
			ModableAxisBreak axisBreak = vector.AxisBreaks.First();

			switch (axisBreak.State)
			{
				case AxisBreakMode.Legacy:
					return CalculateLegacyAxisBreak(vector, axisBreak.AxisBreakKey);
				case AxisBreakMode.Manual:
					var axisBreakSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, axisBreak, ChartDirection.Horizontal);

					return DefaultAxisBreakResolver.Resolve(vector.Categories, axisBreak, resolution, axisBreakSize, dataMinValue, dataMaxValue);
				default:
					return null;
			}
		}

		/// <summary>
		/// Delegates to the shared clustered min/max calculation.
		/// </summary>
		public System.ValueTuple<double, double> CalculateMinMax(ICategoricalPlotVector vector)
		{
			return PlotComponentResources.CalculateClusteredMinMax(vector);
		}
	}
}
