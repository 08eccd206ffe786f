/*
 * Builds the date header of a Gantt chart and the vertical guides beneath it, from the year,
 * quarter, month, week and day levels of a GanttDateAxis. Arrange stacks each shown level as a row
 * of centred labels inside the header bounds, with a vertical line at each interval boundary, and
 * adds horizontal border lines at the bottom of the header and of the full area. RenderAxisLegacy
 * instead produces separator lines and shaded bands across the plot body below the header.
 * MeasureHeight estimates the header height from sample labels so the caller can size the header
 * before arranging it.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Plots;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Grunt.Chromatics;
using static Dratanor.Library.Extensions.DateTimeExtensions;


namespace Dratanor.Oak.Core.PlotRendering.Components;

public static class GanttDateAxisComponent
{
	/// <summary>
	/// Shared by the border and header-line pens; RenderSeparators builds the same RGB value
	/// inline.
	/// </summary>
	private static readonly Color s_borderColor = Color.FromRgb(0xa0, 0xae, 0xc0);
	/// <summary>
	/// Black with a low alpha, so alternate bands and weekend shades darken what lies under them
	/// rather than covering it.
	/// </summary>
	private static readonly SolidColorBrush s_shadingBrush = new(Color.FromArgb(0x0e, 0, 0, 0));

	/// <summary>
	/// Header rows and border lines are built as two separate maps and merged; fullBounds must
	/// contain headerBounds for the borders to line up with the header.
	/// </summary>
	public static IPlotArrangeMap Arrange(Rectangle fullBounds, Rectangle headerBounds, IDateAxis dateAxis, GanttPlot ganttPlot)
	{
		var ganttAxisVisual = ganttPlot.AxisVisual;


		var axisMap = ArrangeGranularityLevels(CreateAllAxisLevels(dateAxis), headerBounds, ganttAxisVisual.Style);


		var map1 = PlotArrangeMap.Create(ArrangeFullboundsBorders(fullBounds, headerBounds, ganttAxisVisual.Style));

		return map1.Merge(axisMap);
	}

	/// <summary>
	/// Yields nothing when BorderThickness is not greater than zero. Otherwise it yields two
	/// horizontal lines across the full width, one at the header's bottom edge and one at the
	/// bottom of the whole area.
	/// </summary>
	private static IEnumerable<ICollidablePlotElement> ArrangeFullboundsBorders(Rectangle fullBounds, Rectangle headerBounds, GanttAxisStyle style)
	{
		if (style.BorderThickness.GreaterThan(0))
		{
			var xStart = fullBounds.Left;
			Pen pen = Pen.Create(s_borderColor, style.BorderThickness);
			yield return new LineMapElement(new Point(xStart, headerBounds.Bottom), new Point(fullBounds.Right, headerBounds.Bottom), pen, null, LineCap.Square);
			yield return new LineMapElement(new Point(xStart, fullBounds.Bottom), new Point(fullBounds.Right, fullBounds.Bottom), pen, null, LineCap.Square);
		}
	}

	/// <summary>
	/// Levels stack top to bottom in the order CreateAllAxisLevels yields them. A level's row
	/// height is its tallest kept label, and any header space left over is split evenly between the
	/// rows as padding.
	/// </summary>
	private static IPlotArrangeMap ArrangeGranularityLevels(IEnumerable<IGranularityLevel> granularities, Rectangle headerBounds, GanttAxisStyle style)
	{
		var visibleLevels = granularities.Where(x => x.Show).ToImmutableArray();
		var levelsInfo = visibleLevels.Select(level => ArrangeGranularityLevelLabels(headerBounds, level)).Memoize();
		// A level whose labels were all dropped still claims a 15-unit row.
		var levelHeights = levelsInfo.Select(levelInfo => levelInfo.Labels.ExceptNulls().Select(x => x.Bounds.Height).DefaultIfEmpty(15).Max()).Memoize();
		var totalHeight = levelHeights.DefaultIfEmpty().Sum();
		// For example, a 60-high header with rows of 15 and 20 gives totalHeight 35 and padding
		// (60 - 35) / 2 = 12.5.
		var levelPadding = (headerBounds.Height - totalHeight) / visibleLevels.Length;
		// Each step turns the previous (end, start) into (previous end + height + padding,
		// previous end). With the numbers above, (0, 0) becomes (27.5, 0) and then (60, 27.5), so
		// Item2 is a row's top offset and Item1 is its bottom offset.
		var chartLabelsPositions =
			levelHeights.Scan((0.0, 0.0), (a, levelHeight) => (a.Item1 + levelHeight + levelPadding, a.Item1));

		var pen = Pen.Create(s_borderColor, style.BorderThickness);

		// Labels are shifted down to the row top plus half the padding, which centres them in the
		// padded row. Boundary lines are drawn at each interval end except the last, inset 2 units
		// from the row's top and bottom.
		IEnumerable<ICollidablePlotElement> BuildGranularityLevel(GranularityLevelInfo levelInfo, (double, double) b)
		{
			// labels
			IEnumerable<LabelMapElement> labels = levelInfo.Labels.ExceptNulls().Select(x => x.Offset(new Vector(0, b.Item2 + levelPadding / 2)));

			// lines
			var lines = levelInfo.Level.GetIntervals().SkipLast(1).Select(interval =>
			{
				Point start = new(headerBounds.X + interval.End, headerBounds.Y + b.Item2 + 2);
				Point end = new(headerBounds.X + interval.End, headerBounds.Y + b.Item1 - 2);
				return new LineMapElement(start, end, pen, null, LineCap.Square);
			});

			// Offsetting by half the pen thickness keeps the row's top rule inside the row; the
			// flat cap stops it extending past the header's left and right edges.
			var paddingStart = pen.Thickness / 2;
			LineMapElement endLine = new(new Point(headerBounds.X, headerBounds.Y + b.Item2 + paddingStart), new Point(headerBounds.Right, headerBounds.Y + b.Item2 + paddingStart), pen, null, LineCap.Flat);
			return lines.Concat<ICollidablePlotElement>(labels).Append(endLine);
		}

		// Pairs each level's labels with its row offsets by position, so levelsInfo and the
		// scanned offsets must keep the same order.
		return PlotArrangeMap.Create(levelsInfo.Zip(chartLabelsPositions, BuildGranularityLevel).SelectMany(x => x));
	}

	private static GranularityLevelInfo ArrangeGranularityLevelLabels(Rectangle headerBounds, IGranularityLevel level)
	{
		var labels = AxisLabelsForLevel(headerBounds, level);
		return new GranularityLevelInfo(level, labels);
	}

	/// <summary>
	/// Returns one entry per interval, in interval order, with null where no label was made or the
	/// label is too wide. ArrangeGranularityLevels removes those nulls before measuring and
	/// placing.
	/// </summary>
	private static ImmutableArray<LabelMapElement> AxisLabelsForLevel(Rectangle headerBounds, IGranularityLevel level)
	{
		IEnumerable<LabelMapElement> LabelsForLevel()
		{
			return level.GetIntervals().Select(interval =>
			{
				// The interval's horizontal span across the full header height; interval offsets
				// are relative to the header's left edge.
				var rect = new Rectangle(headerBounds.Left + interval.Start, headerBounds.Top, interval.End - interval.Start, headerBounds.Height);
				var chartLabel = level.CreateLabel(interval.Center);

				// Only month labels are measured against their interval's size, so they can pick a
				// form that fits. Other levels measure unconstrained, and labels wider than their
				// interval are dropped below.
				Size available = level is GranularityLevelMonth ? rect.Size : Size.Infinite;
				var size = chartLabel?.Element.Measure(available).DesiredSize ?? Size.Empty;

				var labelBounds = new Rectangle(
					rect.CenterX - size.Width / 2,
					rect.Top,
					size.Width,
					size.Height);

				var axisLabel = CreateAxisLabel(chartLabel, labelBounds);
				// One unit of overflow is tolerated. For example, in a 30-wide interval a 31-wide
				// label is kept but a 40-wide one becomes null.
				return axisLabel != null && axisLabel.BoundingBox.Width > rect.Width + 1 ? null : axisLabel;
			});
		}

		// Materialised once so the labels are created and measured a single time, even though
		// heights and placement both read them.
		return LabelsForLevel().ToImmutableArray();
	}

	/// <summary>
	/// Builds the axis levels for a single fixed UTC date and measures the label of each shown
	/// level at DateTime.MinValue, without a width limit. The row heights, plus 2 each, are summed;
	/// with no labels it returns 12.
	/// </summary>
	public static double MeasureHeight(GanttPlot plot, GanttVector vector, Size availableSize)
	{
		var date = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		var labels =
			CreateAllAxisLevels(plot.DateAxis.CreateAxis(date, date, 1)).Where(x => x.Show).Select((x, level) => x.CreateLabel(DateTime.MinValue))
				.ExceptNulls();
		var defaultIfEmpty = labels.Select(x => x.Element.Measure(Size.Infinite).DesiredSize.Height + 2).DefaultIfEmpty(12);
		return defaultIfEmpty.Sum();
	}

	/// <summary>
	/// Throws InvalidCastException for any IDateAxis that is not a GanttDateAxis. The iterator is
	/// lazy, so each enumeration builds new level objects. The yield order (year, quarter, month,
	/// week, day) sets the top-to-bottom row order and makes the day level the last separator
	/// level.
	/// </summary>
	private static IEnumerable<IGranularityLevel> CreateAllAxisLevels(IDateAxis dateAxis)
	{
		var da = (GanttDateAxis)dateAxis;
		yield return new GranularityLevelYear(da, da.Granularity.Years);
		yield return new GranularityLevelQuarter(da, da.Granularity.Quarters);
		yield return new GranularityLevelMonth(da, da.Granularity.Months);
		yield return new GranularityLevelWeek(da, da.Granularity.Weeks);
		yield return new GranularityLevelDay(da, da.Granularity.Days);
	}

	/// <summary>
	/// Returns null for a null label, or when the created element's bounding box is more than one
	/// unit wider than the bounds it was given.
	/// </summary>
	private static LabelMapElement CreateAxisLabel(ChartLabel label, Rectangle bounds)
	{
		if (label == null)
		{
			return null;
		}

		LabelMapElement labelMapElement = LabelMapElement.Create(label, bounds);

		// filter out labels which protrude outside the interval
		if (labelMapElement.BoundingBox.Width > bounds.Width + 1)
		{
			return null;
		}

		return labelMapElement;
	}

	/// <summary>
	/// Produces the plot-body decorations: separator lines for every level with Separator set,
	/// alternating shades for every level with Shade set, and weekend shades.
	/// </summary>
	public static IEnumerable<IRenderArtifact> RenderAxisLegacy(Rectangle fullBounds, Rectangle headerBounds, IDateAxis dateAxis, GanttPlot ganttPlot)
	{
		var ganttAxisVisual = ganttPlot.AxisVisual;
		RenderArtifactAccumulator artifacts = new();
		var allGranularities = CreateAllAxisLevels(dateAxis);
		artifacts.AddArtifactRange(RenderSeparators(allGranularities, fullBounds, headerBounds));
		artifacts.AddArtifactRange(RenderShades(allGranularities, fullBounds, headerBounds));
		// Weekend shading needs both flags set; either flag on its own adds nothing.
		if (ganttAxisVisual.Style.ShadeWeekends && ganttAxisVisual.Style.ShowWeekends)
		{
			artifacts.AddArtifactRange(RenderWeekendShades(dateAxis, fullBounds, headerBounds));
		}

		var gantAxis = (GanttDateAxis)dateAxis;

		return artifacts;
	}

	private static IEnumerable<IRenderArtifact> RenderSeparators(IEnumerable<IGranularityLevel> allGranularities, Rectangle fullBounds, Rectangle headerBounds)
	{
		// The index counts only separator levels, so the last index is the finest level that has
		// separators, not necessarily the day level.
		var maxSeparatorLevel = allGranularities.Where(x => x.Separator).Select((x, i) => (x, i)).ToImmutableArray();
		var nrOfLevels = maxSeparatorLevel.Length;
		var granularities = maxSeparatorLevel.Select(x => (x.Item2, x.Item1.GetIntervals()));
		// Start positions shared by more than one interval across the separator levels, such as a
		// day boundary that is also a month boundary.
		var duplicateIntervals = granularities.SelectMany(x => x.Item2).GroupBy(x => x.Start).Where(x => x.Skip(1).Any()).Select(x => x.Key.Position);


		// Lines are solid when only one level has separators, and also at shared positions.
		// Otherwise the finest separator level uses Line(1, 1). For example, with months and days
		// as separator levels, the day line on the 1st of a month is solid and other day lines use
		// Line(1, 1).
		Line SeparatorLineType(double start, int levelIndex)
		{
			if (nrOfLevels == 1 || (nrOfLevels > 1 && duplicateIntervals.Contains(start)))
			{
				return Line.Solid;
			}

			if (levelIndex == nrOfLevels - 1)
			{
				return new Line(1, 1);
			}

			return Line.Solid;
		}

		IEnumerable<LineArtifact> RenderSeparatorsForLevel((int, IEnumerable<DateAxisModule.Interval>) granularity)
		{
			// The first interval's start is skipped, so no line is drawn at the axis's left edge.
			// Lines run from 2 units below the header to 2 units above the bottom.
			return granularity.Item2.Select(x => x.Start).Skip(1).Select(intervalSeparatorStart =>
				new LineArtifact(
					new Point(headerBounds.Left + intervalSeparatorStart, headerBounds.Bottom + 2),
					new Point(headerBounds.Left + intervalSeparatorStart, fullBounds.Bottom - 2),
					0, SeparatorLineType(intervalSeparatorStart, granularity.Item1), 0.75, Color.FromRgb(0xa0, 0xae, 0xc0),
					LineCap.Square
				)
			);
		}

		return granularities.SelectMany(RenderSeparatorsForLevel);
	}

	private static IEnumerable<IRenderArtifact> RenderShades(IEnumerable<IGranularityLevel> allGranularities, Rectangle fullBounds,
		Rectangle headerBounds)
	{
		var shadeGranularities = allGranularities.Where(x => x.Shade).ToImmutableArray();
		// Shades the intervals at indices 0, 2, 4 and so on, which gives alternating bands. The
		// height is clamped at zero when the full area ends above the header's bottom.
		return shadeGranularities.SelectMany(x => x.GetIntervals().Where((a, i) => i % 2 == 0).Select(interval =>
		{
			return new RectangleArtifact(
				new Rectangle(
					headerBounds.Left + interval.Start,
					headerBounds.Bottom,
					interval.End - interval.Start,
					Math.Max(0, fullBounds.Bottom - headerBounds.Bottom)),
				0, s_shadingBrush, Pen.None);
		}));
	}

	private static IEnumerable<IRenderArtifact> RenderWeekendShades(IDateAxis dateAxis, Rectangle fullBounds, Rectangle headerBounds)
	{
		// Uses the same band geometry as RenderShades, one rectangle per weekend interval.
		var weekendIntervals = DateAxisModule.CreateWeekendIntervals(dateAxis);
		foreach (DateAxisModule.Interval interval in weekendIntervals)
		{
			yield return new RectangleArtifact(
				new Rectangle(
					headerBounds.Left + interval.Start,
					headerBounds.Bottom,
					interval.End - interval.Start,
					Math.Max(0, fullBounds.Bottom - headerBounds.Bottom)),
				0, s_shadingBrush, Pen.None);
		}
	}

	/// <summary>
	/// Labels keeps the nulls from AxisLabelsForLevel, so its entries stay aligned with the level's
	/// intervals.
	/// </summary>
	private record GranularityLevelInfo(IGranularityLevel Level, ImmutableArray<LabelMapElement> Labels);

	/// <summary>
	/// Each level class copies the Show, Separator and Shade flags from its
	/// DateAxisGranularityLevel settings and differs only in how it labels dates and cuts
	/// intervals.
	/// </summary>
	public sealed class GranularityLevelDay : IGranularityLevel
	{
		public GranularityLevelDay(IDateAxis dateAxis, DateAxisGranularityLevel level)
		{
			this.DateAxis = dateAxis;
			this.Show = level.Show;
			this.Separator = level.Separator;
			this.Shade = level.Shade;
		}

		public ChartLabel CreateLabel(DateTime date)
		{
			return this.DateAxis.LabelTemplate.CreateDayLabel(date);
		}

		/// <summary>
		/// Without WeekendBreak there is one interval per calendar day. With it, the first date
		/// comes from GetClosestNextWorkdayStartDate, and each step advances a day and then passes
		/// through GetWorkdayDate with the axis Map.
		/// </summary>
		public IEnumerable<DateAxisModule.Interval> GetIntervals()
		{
			if (!this.DateAxis.WeekendBreak)
			{
				return DateAxisModule.Intervals(this.DateAxis, DateAxisModule.StartOfDay, DateAxisModule.IncrementDay);
			}

			Func<DateTime, DateTime> nextAbsoluteDate =
				dt => DateAxisModule.GetClosestNextWorkdayStartDate(dt, this.DateAxis.Map);
			Func<DateTime, DateTime> nextWorkdayDate = dt =>
				DateAxisModule.GetWorkdayDate(DateAxisModule.IncrementDay(dt), DateAxisModule.IncrementDay, this.DateAxis.Map);

			return DateAxisModule.Intervals(this.DateAxis, nextAbsoluteDate, nextWorkdayDate);
		}

		public IDateAxis DateAxis { get; }
		public bool Separator { get; }
		public bool Shade { get; }
		public bool Show { get; }
	}

	private sealed class GranularityLevelMonth : IGranularityLevel
	{
		public GranularityLevelMonth(IDateAxis dateAxis, DateAxisGranularityLevel level)
		{
			this.DateAxis = dateAxis;
			this.Show = level.Show;
			this.Separator = level.Separator;
			this.Shade = level.Shade;
		}

		public ChartLabel CreateLabel(DateTime date)
		{
			return this.DateAxis.LabelTemplate.CreateMonthLabel(date);
		}

		public IEnumerable<DateAxisModule.Interval> GetIntervals()
		{
			return DateAxisModule.Intervals(this.DateAxis, DateAxisModule.StartOfMonth, DateAxisModule.IncrementMonth);
		}

		public IDateAxis DateAxis { get; }
		public bool Separator { get; }
		public bool Shade { get; }
		public bool Show { get; }
	}

	private sealed class GranularityLevelQuarter : IGranularityLevel
	{
		public GranularityLevelQuarter(IDateAxis dateAxis, DateAxisGranularityLevel level)
		{
			this.DateAxis = dateAxis;
			this.Show = level.Show;
			this.Separator = level.Separator;
			this.Shade = level.Shade;
		}

		public ChartLabel CreateLabel(DateTime date)
		{
			return this.DateAxis.LabelTemplate.CreateQuarterLabel(date);
		}

		public IEnumerable<DateAxisModule.Interval> GetIntervals()
		{
			return DateAxisModule.Intervals(this.DateAxis, DateAxisModule.StartOfQuarter, DateAxisModule.IncrementQuarter);
		}

		public IDateAxis DateAxis { get; }
		public bool Separator { get; }
		public bool Shade { get; }
		public bool Show { get; }
	}

	private sealed class GranularityLevelWeek : IGranularityLevel
	{
		public GranularityLevelWeek(IDateAxis dateAxis, DateAxisGranularityLevel level)
		{
			this.DateAxis = dateAxis;
			this.Show = level.Show;
			this.Separator = level.Separator;
			this.Shade = level.Shade;
		}

		public ChartLabel CreateLabel(DateTime date)
		{
			return this.DateAxis.LabelTemplate.CreateWeekLabel(date);
		}

		/// <summary>
		/// Weeks start on the axis's FirstDayOfWeek and use IntervalsForWeeks rather than the
		/// general Intervals helper.
		/// </summary>
		public IEnumerable<DateAxisModule.Interval> GetIntervals()
		{
			Func<DateTime, DateTime> start = dt => dt.StartOfWeek(DateAxis.FirstDayOfWeek);
			return DateAxisModule.IntervalsForWeeks(this.DateAxis, start, DateAxisModule.IncrementWeek);
		}

		public IDateAxis DateAxis { get; }
		public bool Separator { get; }
		public bool Shade { get; }
		public bool Show { get; }
	}

	private sealed class GranularityLevelYear : IGranularityLevel
	{
		public GranularityLevelYear(IDateAxis dateAxis, DateAxisGranularityLevel level)
		{
			this.DateAxis = dateAxis;
			this.Show = level.Show;
			this.Separator = level.Separator;
			this.Shade = level.Shade;
		}

		public ChartLabel CreateLabel(DateTime date)
		{
			return this.DateAxis.LabelTemplate.CreateYearLabel(date);
		}

		public IEnumerable<DateAxisModule.Interval> GetIntervals()
		{
			return DateAxisModule.Intervals(this.DateAxis, DateAxisModule.StartOfYear, DateAxisModule.IncrementYear);
		}

		public IDateAxis DateAxis { get; }
		public bool Separator { get; }
		public bool Shade { get; }
		public bool Show { get; }
	}

	/// <summary>
	/// Show puts a labelled row in the header, Separator draws vertical lines through the plot
	/// body, and Shade adds alternating bands there. GetIntervals returns offsets relative to the
	/// header's left edge.
	/// </summary>
	private interface IGranularityLevel
	{
		bool Separator { get; }
		bool Shade { get; }
		bool Show { get; }
		ChartLabel CreateLabel(DateTime date);
		IEnumerable<DateAxisModule.Interval> GetIntervals();
	}
}
