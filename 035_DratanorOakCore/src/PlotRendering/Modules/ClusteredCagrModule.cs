/*
 * Computes where a CAGR annotation between two bars of a clustered chart should sit.
 * CalculatePeaks works from the arranged map: it resolves the chosen from and to bars, takes their
 * outer edges along the value axis and adds one shared push-up that CagrArrangeModule derives from
 * the bars lying between them. LegacyCalculateCagrOffset works from data values projected through
 * the value axis instead. It sweeps a sloped line over every data point in the selected range,
 * lifts the line until it clears them all, then adds a fixed margin. CalculateFirstAndLastIndices
 * puts the selection in ascending order for that sweep.
 */
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Point = Dratanor.Library.Geometry.Point;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class ClusteredCagrModule
{
	/// <summary>
	/// Padding added to the legacy offset after the sweep, so the line sits clear of the highest
	/// point rather than touching it.
	/// </summary>
	const double c_cagrMargin = 20d;

	/// <summary>
	/// A category index that matches nothing falls back to the first or last category, and a series
	/// index that matches nothing falls back to the category's first data point; if no
	/// ISeriesMapElement matches the resolved pair, First throws.
	/// </summary>
	public static (double FromOffset, double ToOffset) CalculatePeaks(ICategoricalPlotVector plotVector, IPlotArrangeMap arrangeMap, ClusteredCagrAuxiliary clusteredCagrAuxiliary)
	{
		var fromCategoryIndex = clusteredCagrAuxiliary.FromCategoryIndex;
		var toCategoryIndex = clusteredCagrAuxiliary.ToCategoryIndex;
		var fromSeriesIndex = clusteredCagrAuxiliary.FromSeriesIndex;
		var toSeriesIndex = clusteredCagrAuxiliary.ToSeriesIndex;

		var categories = plotVector.Categories;
		var fromCategory = categories.FirstOrDefault(x => x.Index == fromCategoryIndex) ?? categories.First();
		var toCategory = categories.FirstOrDefault(x => x.Index == toCategoryIndex) ?? categories.Last();

		var fromSeries = fromCategory.DataPoints.FirstOrDefault(x => x.SeriesIndex == fromSeriesIndex) ?? fromCategory.DataPoints.First();
		var toSeries = toCategory.DataPoints.FirstOrDefault(x => x.SeriesIndex == toSeriesIndex) ?? toCategory.DataPoints.First();

		// Memoized because the series elements are scanned once for each of the two lookups and
		// again for the bars in range.
		var seriesArrangeMap = arrangeMap.OfType<ISeriesMapElement>().Memoize();

		var fromMapElement =
			seriesArrangeMap.Where(x => x.BarPoint.SeriesIndex == fromSeries.SeriesIndex &&
			                            x.BarPoint.CategoryIndex == fromCategory.Index).First();
		var toMapElement =
			seriesArrangeMap.Where(x => x.BarPoint.SeriesIndex == toSeries.SeriesIndex &&
			                            x.BarPoint.CategoryIndex == toCategory.Index).First();

		double maxFromOffset, maxToOffset;
		var pushupSegment = 0d;

		// For a Right chart direction the peak is each bar's Top and in-between bars are chosen by
		// CenterX; otherwise the peak is the Right edge and bars are chosen by CenterY.
		if (plotVector.ChartDirection == Vector.Right)
		{
			maxFromOffset = fromMapElement.BoundingBox.Top;
			maxToOffset = toMapElement.BoundingBox.Top;

			var minX = Math.Min(fromMapElement.BoundingBox.CenterX, toMapElement.BoundingBox.CenterX);
			var maxX = Math.Max(fromMapElement.BoundingBox.CenterX, toMapElement.BoundingBox.CenterX);

			// The range is inclusive, so the from and to bars themselves take part in the push-up
			// calculation.
			var bars = seriesArrangeMap.Where(x => x.BoundingBox.CenterX >= minX && x.BoundingBox.CenterX <= maxX);
			var fromCenter = new Point(fromMapElement.BoundingBox.CenterX, maxFromOffset);
			var toCenter = new Point(toMapElement.BoundingBox.CenterX, maxToOffset);
			pushupSegment = CagrArrangeModule.HorizontalCalculatePushupSegment(bars, fromCenter, toCenter);
		}
		else
		{
			maxFromOffset = fromMapElement.BoundingBox.Right;
			maxToOffset = toMapElement.BoundingBox.Right;

			var minY = Math.Min(fromMapElement.BoundingBox.CenterY, toMapElement.BoundingBox.CenterY);
			var maxY = Math.Max(fromMapElement.BoundingBox.CenterY, toMapElement.BoundingBox.CenterY);

			var bars = seriesArrangeMap.Where(x => x.BoundingBox.CenterY >= minY && x.BoundingBox.CenterY <= maxY);
			var fromCenter = new Point(maxFromOffset, fromMapElement.BoundingBox.CenterY);
			var toCenter = new Point(maxToOffset, toMapElement.BoundingBox.CenterY);
			pushupSegment = CagrArrangeModule.VerticalCalculatePushup(bars, fromCenter, toCenter);
		}

		// The same push-up is added to both ends, so the slope between the two peaks is kept.
		return (maxFromOffset + pushupSegment, maxToOffset + pushupSegment);
	}

	public static (double MaxCagrOffset, double VerticalHeight, double FromValue, double ToValue) LegacyCalculateCagrOffset(ICategoricalPlotVector plotVector, IValueAxis axis, ClusteredCagrAuxiliary clusteredCagrAuxiliary)
	{
		// The first thing we need to do is obtain the appropriate series and categories from the plot.
		// The series and values that we need are solely for coordinate purposes, in order to guide our upwards adjustments.
		var (firstCategoryIndex, lastCategoryIndex, firstSeriesIndex, lastSeriesIndex) =
			CalculateFirstAndLastIndices(clusteredCagrAuxiliary);

		var categories = plotVector.Categories;
		var fromCategory = categories.FirstOrDefault(x => x.Index == clusteredCagrAuxiliary.FromCategoryIndex) ?? categories.First();
		var toCategory = categories.FirstOrDefault(x => x.Index == clusteredCagrAuxiliary.ToCategoryIndex) ?? categories.Last();

		var fromSeries = fromCategory.DataPoints.FirstOrDefault(x => x.SeriesIndex == clusteredCagrAuxiliary.FromSeriesIndex) ?? fromCategory.DataPoints.First();
		var toSeries = toCategory.DataPoints.FirstOrDefault(x => x.SeriesIndex == clusteredCagrAuxiliary.ToSeriesIndex) ?? toCategory.DataPoints.First();

		// A null value projects as 0, the default of the nullable value.
		var fromPosition = axis.CalculateUnclippedPosition(fromSeries.DataPoint.GetValueOrDefault());
		var toPosition = axis.CalculateUnclippedPosition(toSeries.DataPoint.GetValueOrDefault());
		var verticalHeight = toPosition - fromPosition;

		// For positions 100 and 160 on categories 1 and 4, verticalHeight is 60 and slopeRate is
		// 20 per category; equal categories give slope 0, a flat line.
		var categoryIndexDistance = toCategory.Index - fromCategory.Index;
		var slopeRate = categoryIndexDistance == 0
			? 0
			: verticalHeight / categoryIndexDistance;

		var goingRight = categoryIndexDistance >= 0;
		var indexOffset = verticalHeight > 0 ? -0.4 : 0.4; // Clusters are 1 unit wide, so this is 40% their width, we want to avoid that.

		// Keeps only points inside the ordered range, dropping series below seriesFirst in the
		// first category and above seriesLast in the last; values are clamped to axis.MaxValue
		// before projection. OffsetLength is the line's rise at the point's category: with
		// slopeRate 20 and indexOffset -0.4, a point two categories from the start gets 20 × 1.6 =
		// 32.
		var dp = categories
			.Where(c => c.Index >= firstCategoryIndex && c.Index <= lastCategoryIndex)
			.SelectMany(category => category.DataPoints)
			.Where(dataPoint => dataPoint.CategoryIndex != firstCategoryIndex || dataPoint.SeriesIndex >= firstSeriesIndex)
			.Where(dataPoint => dataPoint.CategoryIndex != lastCategoryIndex || dataPoint.SeriesIndex <= lastSeriesIndex)
			.Where(dataPoint => dataPoint.DataPoint.HasValue)
			.Select(dataPoint => (DataPoint: dataPoint, UnclippedPosition: axis.CalculateUnclippedPosition(Math.Min(dataPoint.DataPoint.Value, axis.MaxValue))))
			.Select(d => (d.DataPoint, d.UnclippedPosition, OffsetLength: slopeRate * (Math.Abs(d.DataPoint.CategoryIndex - fromCategory.Index) + indexOffset)))
			.OrderBy(x => x.Item1.SeriesIndex)
			.ThenBy(x => x.Item1.CategoryIndex);

		var maxCagrOffset = 0d;
		// Each point is tested against the sloped line based at maxCagrOffset; when the point lies
		// beyond it, the base is moved so the line passes through that point. The base only grows
		// from 0, so the final line clears every point tested.
		foreach (var data in dp)
		{
			var x = goingRight
				? maxCagrOffset + data.OffsetLength
				: maxCagrOffset - data.OffsetLength;

			if (data.UnclippedPosition > x)
				maxCagrOffset = goingRight
					? data.UnclippedPosition - data.OffsetLength
					: data.UnclippedPosition + data.OffsetLength;
		}

		maxCagrOffset += c_cagrMargin;
		return (maxCagrOffset, verticalHeight, fromPosition, toPosition);
	}

	/// <summary>
	/// Example: from category 5 series 1 to category 2 series 3 returns (2, 5, 3, 1), swapping the
	/// pair as a unit; with equal categories only the series swap, and an ascending pair passes
	/// through unchanged.
	/// </summary>
	static (int FirstCategoryIndex, int LastCategoryIndex, int FirstSeriesIndex, int LastSeriesIndex) CalculateFirstAndLastIndices(ClusteredCagrAuxiliary clusteredCagrAuxiliary)
	{
		// First we determine order of categories and series... 
		var f1 = clusteredCagrAuxiliary.FromCategoryIndex;
		var t1 = clusteredCagrAuxiliary.ToCategoryIndex;
		var f2 = clusteredCagrAuxiliary.FromSeriesIndex;
		var t2 = clusteredCagrAuxiliary.ToSeriesIndex;

		var categoryFirst = f1;
		var categoryLast = t1;
		var seriesFirst = f2;
		var seriesLast = t2;

		// If we're comparing the same category, the series index of the 'From' element should be the lower one...
		if (f1 == t1 && seriesFirst > seriesLast)
		{
			seriesFirst = t2;
			seriesLast = f2;
		}
		// If we're comparing different categories, the index should be in ascending order...
		else if (f1 > t1)
		{
			categoryFirst = t1;
			categoryLast = f1;
			seriesFirst = t2;
			seriesLast = f2;
		}

		return (categoryFirst, categoryLast, seriesFirst, seriesLast);
	}
}
