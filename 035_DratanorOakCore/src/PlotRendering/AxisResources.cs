using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering
{
	/// <summary>
	/// Lays out category axes (category positions, label slots and tick marks per column or row)
	/// and major ticks on value axes, leaving out values that fall inside an axis break.
	/// </summary>
	public static class AxisResources
	{
		#region Properties & Variables
		/// <summary>
		/// Major ticks closer together than this many plot units produce no ticks at all.
		/// </summary>
		private const int c_minimumGridlineDistance = 1;

		/// <summary>
		/// Chooses the horizontal or vertical overload by the runtime type; any other vector type
		/// throws.
		/// </summary>
		public static AxisPositioningResult CalculateBetweenTicksCategoryPosition(ICategoricalPlotVector vector, PlotVectorCategoryStreaks plotVectorCategoryStreaks, IMatrixInfoProvider info)
		{
			switch(vector)
			{
				case PlotVectorHorizontal horizontal:
					return CalculateBetweenTicksCategoryPosition(horizontal, plotVectorCategoryStreaks, info);
				case PlotVectorVertical vertical:
					return CalculateBetweenTicksCategoryPosition(vertical, plotVectorCategoryStreaks, info);
				default:
					throw new InvalidOperationException();
			}

		}

		public static AxisPositioningResult CalculateCategoryPositions(ICategoricalPlotVector vector, PlotVectorCategoryStreaks plotVectorCategoryStreaks, PointDistribution pointDistribution, IMatrixInfoProvider info )
		{	
			// Center puts each category in the middle of its cell, between tick marks; Extended
			// spreads the categories onto the tick marks.
			switch(pointDistribution)
			{
				case PointDistribution.Center:
					return CalculateBetweenTicksCategoryPosition(vector, plotVectorCategoryStreaks, info);
				
				case PointDistribution.Extended:
					return CalculateOnTicksCategoryPosition(vector, plotVectorCategoryStreaks, info);
				
				default:
				 throw  new InvalidOperationException("Unknown axis position");
			}
		}

		/// <summary>
		/// Positions come from CalculateUnclippedPosition, so ticks may land outside the plot area.
		/// </summary>
		public static ImmutableArray<Tick> CalculateMajorTicks(IValueAxis valueAxis)
		{
			double majorTickLocationalInterval = valueAxis.Resolution;

			// A NaN or infinite resolution cannot be turned into positions, so no ticks are
			// returned.
			if (Double.IsNaN(majorTickLocationalInterval) || Double.IsInfinity(majorTickLocationalInterval))
				return ImmutableArray<Tick>.Empty;

			// A zero MajorTick also makes this product 0, so the loops below never run with a zero
			// step.
			if (valueAxis.MajorTick * majorTickLocationalInterval < c_minimumGridlineDistance)
				return ImmutableArray<Tick>.Empty;

			const int precision = 10;

			// Tolerance of a tenth of a plot unit, in axis units; with Resolution 20 it is 0.005.
			double delta = 1d / precision / majorTickLocationalInterval;
			double mod = valueAxis.MinValue.Modulo(valueAxis.MajorTick);


			double f;
			// MinValue already sits on a tick within the tolerance; otherwise round up to the next
			// multiple, e.g. MinValue 3 and MajorTick 5 give 5.
			if (mod < delta)
			{
				f = valueAxis.MinValue;
			}
			else
			{
				f = valueAxis.MinValue + valueAxis.MajorTick - mod;
			}

			var ticks = ImmutableArray.CreateBuilder<Tick>();


			// The negative ticks stop below -delta, so the tick at zero is added only by the
			// second loop.
			double limit = Math.Min(-delta, valueAxis.MaxValue + delta);
			for (double d = f; d < limit; d += valueAxis.MajorTick)
			{
				// Values between the break's bounds get no tick.
				if (valueAxis.AxisBreak.HasValue)
				{
					if (d.GreaterThan(valueAxis.AxisBreak.Value.MinValue))
					{
						if (d.LessThan(valueAxis.AxisBreak.Value.MaxValue))
						{
							continue;
						}
					}
				}
				ticks.Add(new Tick(d, valueAxis.CalculateUnclippedPosition(d)));
			}

			// The second loop starts exactly at 0 instead of carrying on from the sum of the
			// negative steps.
			f = Math.Max(0, f);

			limit = valueAxis.MaxValue + delta;
			for (double d = f; d < limit; d += valueAxis.MajorTick)
			{
				if (valueAxis.AxisBreak.HasValue)
				{
					if (d.GreaterThan(valueAxis.AxisBreak.Value.MinValue))
					{
						if (d.LessThan(valueAxis.AxisBreak.Value.MaxValue))
						{
							continue;
						}
					}
				}
				ticks.Add(new Tick(d, valueAxis.CalculateUnclippedPosition(d)));
			}

			return ticks.ToImmutable();

		}

		/// <summary>
		/// Value is in axis units, Position is the plot coordinate for it.
		/// </summary>
		public struct Tick
		{
			public Tick(double value, double position)
			{
				Value = value;
				Position = position;
			}

			public double Position { get; }
			public double Value { get; }

			public override string ToString()
			{
				return $"Tick [{Position}, {Value}]";		
			}
		}

		/// <summary>
		/// Same tick values as the overload above, but each position comes from the caller's
		/// clipped-position function.
		/// </summary>
		public static ImmutableArray<Tick> CalculateMajorTicks(IValueAxis valueAxis,Func<double,ClippedPosition> calculateClippedPosition)
		{
			double majorTickLocationalInterval = valueAxis.Resolution;

			if (Double.IsNaN(majorTickLocationalInterval) || Double.IsInfinity(majorTickLocationalInterval))
				return ImmutableArray<Tick>.Empty;


			if (valueAxis.MajorTick * majorTickLocationalInterval < c_minimumGridlineDistance)
				return ImmutableArray<Tick>.Empty;

			const int precision = 10;


			double delta = 1d / precision / majorTickLocationalInterval;

			double mod = valueAxis.MinValue.Modulo(valueAxis.MajorTick);


			double f;
			if (mod < delta)
			{
				f = valueAxis.MinValue;
			}
			else
			{
				f = valueAxis.MinValue + valueAxis.MajorTick - mod;
			}

			var ticks = ImmutableArray.CreateBuilder<Tick>();


			double limit = Math.Min(-delta, valueAxis.MaxValue + delta);
			for (double d = f; d < limit; d += valueAxis.MajorTick)
			{
				if (valueAxis.AxisBreak.HasValue)
				{
					if (d.GreaterThan(valueAxis.AxisBreak.Value.MinValue))
					{
						if (d.LessThan(valueAxis.AxisBreak.Value.MaxValue))
						{
							continue;
						}
					}
				}
				ticks.Add(new Tick(d, (double)calculateClippedPosition(d)));
			}

			f = Math.Max(0, f);

			limit =valueAxis.MaxValue + delta;
			for (double d = f; d < limit; d += valueAxis.MajorTick)
			{
				if (valueAxis.AxisBreak.HasValue)
				{
					if (d.GreaterThan(valueAxis.AxisBreak.Value.MinValue))
					{
						if (d.LessThan(valueAxis.AxisBreak.Value.MaxValue))
						{
							continue;
						}
					}
				}
				ticks.Add(new Tick(d, (double)calculateClippedPosition(d)));
			}

			return ticks.ToImmutable();

		}




		/// <summary>
		/// Entries for columns not covered by an enabled streak stay null. Tick marks are the
		/// category positions themselves, so the arrays all have the same length.
		/// </summary>
		public static AxisPositioningResult CalculateOnTicksCategoryPosition(ICategoricalPlotVector vector, PlotVectorCategoryStreaks plotVectorCategoryStreaks,  IMatrixInfoProvider info)
		{
			var categoryPositions = new CategoryPosition?[info.ColumnCount];
			var labelSlots =new LabelSlot?[info.ColumnCount];

			foreach (var streak in plotVectorCategoryStreaks.CategoryStreaks)
			{
				if (!streak.IsEnabled)
					continue;

				int streakLength = streak.CategoryCount;
				int streakStart = streak.StartCategoryIndex;
				// The categories of a streak are taken to fill consecutive columns starting at the
				// first category's Index.
				int areaStart = vector.Categories[streakStart].Index;

				double firstCoordinate = info.GetColumnLeft(areaStart);
				double lastCoordinate = info.GetColumnRight(areaStart + streakLength - 1);

				// Only the first category's left margin and the last category's right margin
				// shrink the span.
				firstCoordinate += vector.Categories[streakStart].Margin.Left;
				lastCoordinate -= vector.Categories[streakStart + streakLength - 1].Margin.Right;

				if (streakLength == 1)
				{
					// calculate middle just as single point
					categoryPositions[areaStart] = new CategoryPosition(firstCoordinate, firstCoordinate, lastCoordinate);
					// Label slots have no bounds in this mode, since labels are centred on the
					// tick and not held in a cell.
					labelSlots[areaStart] = new LabelSlot(Double.NegativeInfinity, firstCoordinate, Double.PositiveInfinity);
				}
				else
				{
					// Even spacing from the first to the last point, e.g. 10 to 70 over 4
					// categories gives 10, 30, 50, 70.
					double delta = (lastCoordinate - firstCoordinate) / (streakLength - 1);

					for (int i = areaStart; i < areaStart + streakLength; ++i)
					{
						double coordinateFrom = info.GetColumnLeft(i);
						double coordinateTo = info.GetColumnRight(i);

						double coordinateUncut = firstCoordinate + (i - areaStart) * delta;
						double coordinateCurrent = coordinateUncut;
						// Each point is clamped into its own column so it never leaves its cell.
						if (coordinateCurrent < coordinateFrom)
						{
							coordinateCurrent = coordinateFrom;
						}
						else if (coordinateCurrent > coordinateTo)
						{
							coordinateCurrent = coordinateTo;
						}

						categoryPositions[i] = new CategoryPosition(coordinateCurrent, coordinateFrom, coordinateTo);
						labelSlots[i] = new LabelSlot(Double.NegativeInfinity, coordinateCurrent, Double.PositiveInfinity);
					}
				}
			}

			ImmutableArray<CategoryPosition?> positionsArray = ImmutableArray.Create(categoryPositions);
			var labelsSlotsArray = ImmutableArray.Create(labelSlots);
			var tickmarkPositions = positionsArray.Select(x => x?.Position).ToImmutableArray();

			return new AxisPositioningResult(positionsArray, tickmarkPositions, labelsSlotsArray);
		}
		
		public struct CategoryPosition
        {
	        public double Position { get; }

	        public double Start { get; }

			public double End { get; }

			public CategoryPosition(double position, double start,double end)
			{
				Position = position;
				Start = start;
				End = end;
			}
		}

		public struct LabelSlot
		{
			public double Start { get; }

			public double Center { get; }

			public double End { get; }	

			public LabelSlot(double start, double center, double end)
			{
				Start = start;
				Center = center;
				End = end;
			}
		}

		/// <summary>
		/// Arrays are indexed by column or row; null marks a cell that no enabled streak covers.
		/// </summary>
		public struct AxisPositioningResult
		{
			public AxisPositioningResult(ImmutableArray<CategoryPosition?> categoryPositions,
				ImmutableArray<double?> tickmarkPositions, ImmutableArray<LabelSlot?> labelSlots)
			{
				CategoryPositions = categoryPositions;
				TickmarkPositions = tickmarkPositions;
				LabelSlots = labelSlots;
			}

			public ImmutableArray<CategoryPosition?> CategoryPositions { get; }
			public ImmutableArray<LabelSlot?> LabelSlots { get; }
			public ImmutableArray<double?> TickmarkPositions { get; }
		}

		private static AxisPositioningResult CalculateBetweenTicksCategoryPosition(PlotVectorHorizontal vector, PlotVectorCategoryStreaks plotVectorCategoryStreaks, IMatrixInfoProvider info)
		{
			var categoryPositions = new CategoryPosition?[info.ColumnCount];
			var labelSlots = new LabelSlot?[info.ColumnCount];
			// One more entry than columns: the left edge of the streak's first column plus the
			// right edge of every column.
			var tickmarkPositions = new double?[info.ColumnCount + 1];

			foreach (var streak in plotVectorCategoryStreaks.CategoryStreaks)
			{
				if (!streak.IsEnabled)
					continue;

				int streakLength = streak.CategoryCount;
				int streakStart = streak.StartCategoryIndex;
				int areaStart = vector.Categories[streakStart].Index;

				tickmarkPositions[areaStart] = info.GetColumnLeft(areaStart);
				double lastCoordinate = info.GetColumnRight(areaStart + streakLength - 1);

				for (int i = areaStart; i < areaStart + streakLength; ++i)
				{
					double coordinateFrom = info.GetColumnLeft(i);
					double coordinateTo = info.GetColumnRight(i);
					// Category and label centre is the column midpoint, e.g. 40 to 60 gives 50.
					var current = (coordinateFrom + coordinateTo) / 2;

					labelSlots[i] = new LabelSlot(coordinateFrom, current, coordinateTo);
					categoryPositions[i] = new CategoryPosition(current, coordinateFrom, coordinateTo);

					tickmarkPositions[i + 1] = coordinateTo;
				}

			}

			ImmutableArray<CategoryPosition?> positionsArray = ImmutableArray.Create(categoryPositions);
			ImmutableArray<double?> tickmarkPositionsArray = ImmutableArray.Create(tickmarkPositions);
			var labelsSlotsArray = ImmutableArray.Create(labelSlots);
			return new AxisPositioningResult(positionsArray, tickmarkPositionsArray,labelsSlotsArray);
		}

		private static AxisPositioningResult CalculateBetweenTicksCategoryPosition(PlotVectorVertical vector, PlotVectorCategoryStreaks plotVectorCategoryStreaks, IMatrixInfoProvider info)
		{
			var categoryPositions = new CategoryPosition?[info.RowCount];
			var labelSlots =new LabelSlot?[info.RowCount];
			// Same layout as the horizontal overload, using row top and bottom edges in place of
			// column left and right.
			var tickmarkPositions = new double?[info.RowCount+1];

			foreach (var streak in plotVectorCategoryStreaks.CategoryStreaks)
			{
				if (!streak.IsEnabled)
					continue;

				int streakLength = streak.CategoryCount;
				int streakStart = streak.StartCategoryIndex;
				int areaStart = vector.Categories[streakStart].Index;

				tickmarkPositions[areaStart] = info.GetRowTop(areaStart);
				double lastCoordinate = info.GetRowBottom(areaStart + streakLength - 1);

				for (int i = areaStart; i < areaStart + streakLength; ++i)
				{
					double coordinateFrom = info.GetRowTop(i);
					double coordinateTo = info.GetRowBottom(i);
					double current = (coordinateFrom + coordinateTo) / 2;

					labelSlots[i] = new LabelSlot(coordinateFrom, current, coordinateTo);
					categoryPositions[i] = new CategoryPosition(current, coordinateFrom, coordinateTo);

					tickmarkPositions[i + 1] = coordinateTo;
				}
			}

			ImmutableArray<CategoryPosition?> positionsArray = ImmutableArray.Create(categoryPositions);
			ImmutableArray<double?> tickmarkPositionsArray = ImmutableArray.Create(tickmarkPositions);
			ImmutableArray<LabelSlot?> labelsSlotsArray = ImmutableArray.Create(labelSlots);
			return new AxisPositioningResult(positionsArray,tickmarkPositionsArray, labelsSlotsArray);
		}
		#endregion
	}
}
