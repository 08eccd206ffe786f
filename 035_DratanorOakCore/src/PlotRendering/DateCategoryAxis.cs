/*
 * Places dated categories on a continuous axis where each calendar day spans Resolution units,
 * starting at a fixed space offset for MinValue. Category indices are resolved through
 * CategoryValues, dropping null or out-of-range dates. Each date is then placed either at its
 * exact point or, when Alignment has a level, at the midpoint of the period that contains it, with
 * period starts shifted by a point-of-period strategy. Clipping helpers clamp dates to the
 * MinValue..MaxValue range and report which side was hit. Gridlines and tick marks come from
 * DateAxisModule intervals for each visible level.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Dratanor.Data.Localization;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class DateCategoryAxis : IContinuousCategoryAxis, IMajorTickAxis, IDateAxis
{
    /// <summary>
    /// Drawing position of MinValue; it is added to every computed position and removed again in
    /// GetValueFromPosition.
    /// </summary>
    private readonly double _spaceOffset;

    public DateCategoryAxis(ImmutableArray<DateTime?> categoryValues, DateTime minValue, DateTime maxValue, double resolution, DateAxisAlignment alignment, ChartLabelDateTemplate labelTemplate, WeekdayStateMap map, DayOfWeek firstDayOfWeek, AxisLevelCollection labelVisibility, AxisLevelCollection tickmarkVisibility, AxisLevelCollection gridlineVisibility, bool legacyTickmarks, double spaceOffset)
    {
        // Only a NaN resolution and a null label template are rejected; the other arguments are
        // stored unchecked.
        if (double.IsNaN(resolution)) throw new ArgumentException("Cannot be NaN", nameof(resolution));
        CategoryValues = categoryValues;
        MinValue = minValue;
        MaxValue = maxValue;
        Resolution = resolution;
        Alignment = alignment;
        LabelTemplate = labelTemplate ?? throw new ArgumentNullException(nameof(labelTemplate));
        Map = map;
        FirstDayOfWeek = firstDayOfWeek;
        LabelVisibility = labelVisibility;
        TickmarkVisibility = tickmarkVisibility;
        GridlineVisibility = gridlineVisibility;
        LegacyTickmarks = legacyTickmarks;
        _spaceOffset = spaceOffset;
    }

    private AxisLevelCollection GridlineVisibility { get; }

    public DateAxisAlignment Alignment { get; }

    public ImmutableArray<DateTime?> CategoryValues { get; }

    public DayOfWeek FirstDayOfWeek { get; }

    public ChartLabelDateTemplate LabelTemplate { get; }

    public AxisLevelCollection LabelVisibility { get; }

    public bool LegacyTickmarks { get; }

    public WeekdayStateMap Map { get; }

    public DateTime MaxValue { get; }

    public DateTime MinValue { get; }

    public double Resolution { get; }

    public AxisLevelCollection TickmarkVisibility { get; }

    /// <summary>
    /// Days are spaced evenly by calendar time here, so the axis reports no weekend break.
    /// </summary>
    public bool WeekendBreak => false;

    /// <summary>
    /// Returns the category date only when the index is valid, the value is non-null and it lies
    /// within MinValue..MaxValue inclusive; otherwise null, which callers treat as no cell or
    /// position.
    /// </summary>
    private DateTime? GetDateTime(int index)
    {
        DateTime? value;
        if (index < 0 || index >= CategoryValues.Length)
        {
            // Out of bounds
            return null;
        }

        value = CategoryValues[index];

        if (value == null)
        {
            // Filtered out
            return null;
        }

        if (value > MaxValue)
        {
            // Outside range
            return null;
        }

        if (value < MinValue)
        {
            // Outside range
            return null;
        }

        return value;
    }

    /// <summary>
    /// Takes the start of the level's period and, for a point-of-period strategy, moves it to the
    /// alignment point even when the strategy's level differs from level; e.g. a Year strategy
    /// aligned to 1 July turns 1 Jan 2024 into 1 Jul 2024.
    /// </summary>
    private DateTime GetPeriodStartValue(DateAxisLevel level, DateTime dateValue)
    {
        var periodStart = dateValue.GetStartOfLevel(level);
        if (Alignment.Strategy is PointOfPeriodAlignmentStrategy alignment)
        {
            // Point-of-period date alignment
            // Align to year/month using alignment date
            periodStart = alignment.AlignToPeriod(periodStart);
        }

        return periodStart;
    }

    /// <summary>
    /// Linear mapping on fractional days, so times of day land inside a day; e.g. offset 5,
    /// resolution 20, MinValue plus 1.5 days gives 35.
    /// </summary>
    private double GetRawPosition(DateTime dateTime)
    {
        var days = (dateTime - MinValue).TotalDays;

        return _spaceOffset + (days * Resolution);
    }

    /// <summary>
    /// Like GetDateTime but without the MinValue/MaxValue check, so callers can place dates outside
    /// the range.
    /// </summary>
    private DateTime? GetUnclippedDateTime(int index)
    {
        if (index < 0 || index >= CategoryValues.Length)
        {
            // Out of bounds
            return null;
        }
        var value = CategoryValues[index];
        if (value == null)
        {
            // Filtered out
            return null;
        }

        return value;
    }

    /// <summary>
    /// The explicit interface form returns the date as an OLE Automation date number.
    /// </summary>
    double ICategoryAxis.GetValueFromPosition(double position)
    {
        var value = this.GetValueFromPosition(position);

        return value.ToOADate();
    }

    public CategoryAxisCell? GetCell(int index)
    {
        var value = GetDateTime(index);
        if (value == null) return null;

        var date = value.Value;

        // With an alignment level the cell spans the clipped period start and end; without one it
        // collapses to a single point at the exact date.
        if (Alignment.Level != null)
        {
            return new CategoryAxisCell(GetPeriodStartPosition(Alignment.Level, date), GetPeriodEndPosition(Alignment.Level, date));
        }
        else
        {
            var raw = GetRawPosition(date);
            return new CategoryAxisCell(raw, raw);
        }
    }

    /// <summary>
    /// Clamps the date into range and records which bound was hit, so the position stays within the
    /// axis span.
    /// </summary>
    public ClippedPosition GetClippedPosition(DateTime value)
    {
        var location = ClippingLocation.None;

        if (value < MinValue)
        {
            location = ClippingLocation.Minimum;
            value = MinValue;
        }

        if (value > MaxValue)
        {
            location = ClippingLocation.Maximum;
            value = MaxValue;
        }

        var days = (value - MinValue).TotalDays;
        var position = _spaceOffset + (days * Resolution);

        return new ClippedPosition(position, location);
    }

    public IEnumerable<Tick> GetGridlines()
    {
        // OfType keeps only DateAxisLevel entries. Positions from all levels are concatenated and
        // numbered in order, and positions shared by several levels are not merged.
        return this.GridlineVisibility.OfType<DateAxisLevel>()
            .SelectMany(x => DateAxisModule.Intervals(this, x))
            .Select(o => o.Start.Position)
            .Select((o, i) => new Tick(i, o));
    }

    public IEnumerable<double> GetMajorTickmarkPositions()
    {
        return this.TickmarkVisibility.OfType<DateAxisLevel>()
            .SelectMany(x => DateAxisModule.Intervals(this, x))
            .Select(o => o.Start.Position);
    }

    public IEnumerable<Tick> GetMajorTickmarks()
    {
        return GetMajorTickmarkPositions()
            .Select((o, i) => new Tick(i, o));
    }

    public double GetMaxPosition()
    {
        return GetRawPosition(MaxValue);
    }

    public double GetMinPosition()
    {
        return GetRawPosition(MinValue);
    }

    /// <summary>
    /// The period end is clamped to MaxValue, so only the Maximum side can be reported here; the
    /// start counterpart handles the Minimum side.
    /// </summary>
    public ClippedPosition GetPeriodEndPosition(DateAxisLevel level, DateTime dateValue)
    {
        var to = GetPeriodEndValue(level, dateValue);

        var isClipped = to > MaxValue;
        var clippedDate = isClipped ? MaxValue : to;
        return new ClippedPosition(GetRawPosition(clippedDate), isClipped ? ClippingLocation.Maximum : ClippingLocation.None);
    }

    /// <summary>
    /// The end is the next period's start minus one tick, e.g. Month for 15 Mar 2024 gives 31 Mar
    /// 2024 23:59:59.9999999 when there is no alignment shift. Day ignores the alignment strategy,
    /// and unlisted levels return the date itself.
    /// </summary>
    public DateTime GetPeriodEndValue(DateAxisLevel level, DateTime dateValue)
    {
        var strategy = Alignment.Strategy as PointOfPeriodAlignmentStrategy;
        // When the strategy's own level is asked for, end equals start, so the period becomes a
        // zero-width point at the alignment date.
        if (strategy != null && level == strategy.Level)
        {
            // Start and end dates are identical when point-of-period alignment matches target level
            return GetPeriodStartValue(level, dateValue);
        }
        if (level == DateAxisLevel.Year)
        {
            var value = this.GetPeriodStartValue(level, dateValue);
            value = value.AddYears(1);
            return value.Subtract(new TimeSpan(1));
        }

        if (level == DateAxisLevel.Month)
        {
            var value = this.GetPeriodStartValue(level, dateValue);
            value = value.AddMonths(1);
            return value.Subtract(new TimeSpan(1));
        }

        if (level == DateAxisLevel.Day)
        {
            var value = dateValue.StartOfDay();
            value = value.AddDays(1);
            return value.Subtract(new TimeSpan(1));
        }

        return dateValue;
    }

    public ClippedPosition GetPeriodStartPosition(DateAxisLevel level, DateTime dateValue)
    {
        var from = GetPeriodStartValue(level, dateValue);
        var isClipped = from < MinValue;
        var clippedDate = isClipped ? MinValue : from;

        return new ClippedPosition(GetRawPosition(clippedDate), isClipped ? ClippingLocation.Minimum : ClippingLocation.None);
    }

    /// <summary>
    /// Aligned dates sit at the midpoint of their clipped period; e.g. Month level, offset 0,
    /// resolution 10, MinValue 1 Jan 2023: 15 Feb lies between 310 (1 Feb) and about 590 (end of
    /// Feb), giving about 450.
    /// </summary>
    public double GetPosition(DateTime dateTime)
    {
        if (Alignment.Level != null)
        {
            // Aligned category values
            var from = GetPeriodStartPosition(Alignment.Level, dateTime);
            var to = GetPeriodEndPosition(Alignment.Level, dateTime);
            // Mid-point of level
            return (from + to) / 2;
        }
        else
        {
            // original position
            return GetRawPosition(dateTime);
        }
    }

    public double? GetPosition(int index)
    {
        var value = GetDateTime(index);
        if (value == null) return null;
        return GetPosition(value.Value);
    }

    /// <summary>
    /// Keeps the original date, so the position may fall outside the axis span, but still reports
    /// which bound it passes.
    /// </summary>
    public ClippedPosition GetUnclippedPosition(DateTime value)
    {
        var location = ClippingLocation.None;

        if (value < MinValue)
        {
            location = ClippingLocation.Minimum;
        }

        if (value > MaxValue)
        {
            location = ClippingLocation.Maximum;
        }

        var days = (value - MinValue).TotalDays;
        var position = _spaceOffset + (days * Resolution);

        return new ClippedPosition(position, location);
    }

    /// <summary>
    /// Uses GetUnclippedDateTime so out-of-range categories still get a position. In the aligned
    /// case the period ends are each clamped, while the location reflects the raw date.
    /// </summary>
    public ClippedPosition? GetUnclippedPosition(int index)
    {
        var value = GetUnclippedDateTime(index);
        if (value == null) return null;
        else if (Alignment.Level != null)
        {
            // Aligned category values
            var from = GetPeriodStartPosition(Alignment.Level, value.Value);
            var to = GetPeriodEndPosition(Alignment.Level, value.Value);
            // Mid-point of level
            
            var location = ClippingLocation.None;

            if (value.Value < MinValue)
            {
                location = ClippingLocation.Minimum;
            }
            else if (value.Value > MaxValue)
            {
                location = ClippingLocation.Maximum;
            }
            return new ClippedPosition((from.Position + to.Position) / 2, location);
        }
        else
        {
            // original position
            return GetUnclippedPosition(value.Value);
        }
    }

    /// <summary>
    /// Inverse of GetRawPosition: e.g. offset 5, resolution 20, position 45 gives MinValue plus 2
    /// days.
    /// </summary>
    public DateTime GetValueFromPosition(double position)
    {
        position = position - _spaceOffset;

        var timeSpan = TimeSpan.FromDays(position / Resolution);

        return MinValue + timeSpan;
    }

    /// <summary>
    /// Rounds an offset to whole days. Math.Round uses banker's rounding, so with resolution 20 an
    /// offset of 47 snaps to 40, and 50 (2.5 days) also snaps to 40.
    /// </summary>
    public double SnapOffsetPosition(double offset)
    {
        var days = Math.Round(offset / Resolution);

        return days * Resolution;
    }

    /// <summary>
    /// Copies every setting, including the space offset, and swaps only the resolution; the
    /// constructor's NaN check applies to the new value.
    /// </summary>
    public IDateAxis WithResolution(double resolution)
    {
        return new DateCategoryAxis(this.CategoryValues,
            this.MinValue,
            this.MaxValue,
            resolution,
            this.Alignment,
            this.LabelTemplate,
            this.Map,
            this.FirstDayOfWeek,
            this.LabelVisibility,
            this.TickmarkVisibility,
            this.GridlineVisibility,
            this.LegacyTickmarks,
            this._spaceOffset);
    }
}
