/*
 * Holds the settings of a date category axis and turns them into a laid-out DateCategoryAxis.
 * CreateAxis takes the date range from the manual bounds or from the non-null category values,
 * snaps it to the level that DateCategoryAxisModule.GetAlignment returns, and derives a resolution
 * in plot units per day. From the alignment and the resolution it works out which date levels get
 * labels, tick marks and gridlines. The tick mark and gridline rules take the label result as
 * input, so LabelVisibility has to run first. GetMinAndMaxCategoryIndexInRange separately finds
 * the outermost category indices that lie inside the manual bounds.
 */
using System.Collections.Immutable;
using Dratanor.Data.Localization;
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class DateCategoryAxisDefinition : IAdjustableRangeCategoryAxisDefinition
{
    public DateCategoryAxisDefinition(
        ImmutableArray<DateTime?> categoryValues,
        ModableValue<DateTime, AxisValueMode> minValue,
        ModableValue<DateTime, AxisValueMode> maxValue,
        ChartLabelDateTemplate labelTemplate,
        IDateCategoryAxisGranularity granularity,
        DayOfWeek firstDayOfWeek,
        bool requiresDiscretization,
        bool useLegacyDateAxisLayout
    ) {
        // The bounds are compared only when both are manual, so a manual min paired with an
        // automatic max is never rejected here.
        if (maxValue.Mode == AxisValueMode.Manual && minValue.Mode == AxisValueMode.Manual && minValue.Value > maxValue.Value) {
            throw new ArgumentOutOfRangeException(
                nameof(maxValue), "max value must be greater than or equal to min value"
            );
        }
        CategoryValues = categoryValues;
        MinValue = minValue;
        MaxValue = maxValue;
        LabelTemplate = labelTemplate;
        Granularity = granularity;
        FirstDayOfWeek = firstDayOfWeek;
        RequiresDiscretization = requiresDiscretization;
        UseLegacyDateAxisLayout = useLegacyDateAxisLayout;
    }

    public ImmutableArray<DateTime?> CategoryValues { get; }
    public DayOfWeek FirstDayOfWeek { get; }
    public IDateCategoryAxisGranularity Granularity { get; }
    public ChartLabelDateTemplate LabelTemplate { get; }
    public ModableValue<DateTime, AxisValueMode> MaxValue { get; }
    public ModableValue<DateTime, AxisValueMode> MinValue { get; }
    public bool RequiresDiscretization { get; }
    public bool UseLegacyDateAxisLayout { get; }

    /// <summary>
    /// Works out the levels that get gridlines; these are the same rules as for tick marks, but
    /// without the tick mark position check and without the final alignment filter.
    /// </summary>
    private AxisLevelCollection GridlineVisibility(DateAxisAlignment alignment, double resolution, AxisLevelCollection labelVisibility, ICategoryAxisVisual categoryAxis) {
        if (categoryAxis == null) {
            return AxisLevelCollection.Empty;
        }

        // Six plot units per day is the cutoff; at a resolution of 0.5, a month spans 15 units, so
        // month lines are added and day lines are not.
        var forceThres = 6;
        var levels = AxisLevelCollection.Empty;
        if (alignment.Strategy is PointOfPeriodAlignmentStrategy yearStrategy && yearStrategy.Level.Equals(DateAxisLevel.Year)) {
            return AxisLevelCollection.Create([yearStrategy.Level]);
        }
        if (alignment.Strategy is PointOfPeriodAlignmentStrategy pointStrategy) {
            levels = levels.Add(pointStrategy.Level);
        }

        // On a continuous axis (RequiresDiscretization false), day lines can appear through
        // resolution alone, even when day labels are hidden.
        if (labelVisibility.Has(DateAxisLevel.Day) || ( ! RequiresDiscretization && resolution > forceThres )) {
            levels = levels.Add(DateAxisLevel.Day);
        }

        if (labelVisibility.Has(DateAxisLevel.Month) || ( ! RequiresDiscretization && resolution * 30 > forceThres )) {
            levels = levels.Add(DateAxisLevel.Month);
        }

        // Year is added whenever day labels are absent, so an axis labelled only by month still
        // gets year lines.
        if (labelVisibility.Has(DateAxisLevel.Year) || ! labelVisibility.Has(DateAxisLevel.Day)) {
            levels = levels.Add(DateAxisLevel.Year);
        }

        return levels;
    }

    /// <summary>
    /// The year point-of-period shortcut returns before the axis null and ShowLabels checks, so
    /// that alignment yields year labels even with labels switched off.
    /// </summary>
    private AxisLevelCollection LabelVisibility(DateAxisAlignment alignment, double resolution, ICategoryAxisVisual categoryAxis) {
        var levels = AxisLevelCollection.Empty;
        if (alignment.Strategy is PointOfPeriodAlignmentStrategy yearStrategy && yearStrategy.Level.Equals(DateAxisLevel.Year)) {
            return AxisLevelCollection.Create([yearStrategy.Level]);
        }

        if (alignment.Strategy is PointOfPeriodAlignmentStrategy pointStrategy) {
            levels = levels.Add(pointStrategy.Level);
        }

        // Any point-of-period level added above is dropped here when there is no axis.
        if (categoryAxis == null) {
            return AxisLevelCollection.Empty;
        }

        if (!categoryAxis.ShowLabels) {
            return AxisLevelCollection.Empty;
        }

        var forceThres = 6;
        // Legacy granularity always labels years and adds months by resolution; manual granularity
        // uses exactly its three flags; any other granularity is chosen by resolution and capped
        // by the alignment level.
        switch (Granularity) {
            case LegacyDateCategoryAxisGranularity: {
                    // Legacy granularity uses a cutoff of 5 rather than forceThres, so a
                    // resolution of 0.2 gives 6 units per month and adds month labels.
                    if (resolution * 30 > 5) {
                        levels = levels.Add(DateAxisLevel.Month);
                    }
                    levels = levels.Add(DateAxisLevel.Year);
                    break;
                }
            case ManualDateCategoryAxisGranularity manualGranularity: {
                    if (manualGranularity.Days) {
                        levels = levels.Add(DateAxisLevel.Day);
                    }
                    if (manualGranularity.Months) {
                        levels = levels.Add(DateAxisLevel.Month);
                    }
                    if (manualGranularity.Years) {
                        levels = levels.Add(DateAxisLevel.Year);
                    }
                    break;
                }
            default: {
                    if (resolution > forceThres) {
                        // A level is allowed when the axis is continuous (no alignment level) or
                        // when the alignment level compares at or below it in enum order.
                        if (alignment.Level is null || alignment.Level <= DateAxisLevel.Day) {
                            levels = levels.Add(DateAxisLevel.Day);
                        }
                    }
                    if (resolution * 30 > forceThres) {
                        if (alignment.Level is null || alignment.Level <= DateAxisLevel.Month) {
                            levels = levels.Add(DateAxisLevel.Month);
                        }
                    }
                    // Day labels need a resolution above 6 and year labels need 6 or less, so the
                    // two never both come from this branch: at 10 there are day and month labels,
                    // and at 1 there are month and year labels.
                    if (resolution <= forceThres) {
                        if (alignment.Level is null || alignment.Level <= DateAxisLevel.Year) {
                            levels = levels.Add(DateAxisLevel.Year);
                        }
                    }

                    break;
                }
        }

        return levels;
    }

    /// <summary>
    /// Tick mark levels follow the gridline rules, but return nothing when the axis has its tick
    /// mark position set to None.
    /// </summary>
    private AxisLevelCollection TickmarkVisibility(DateAxisAlignment alignment, double resolution, AxisLevelCollection labelVisibility, ICategoryAxisVisual categoryAxis) {
        if (categoryAxis == null) {
            return AxisLevelCollection.Empty;
        }

        if (categoryAxis.Style.TickMarkPosition == TickmarkPosition.None) {
            return AxisLevelCollection.Empty;
        }

        var levels = AxisLevelCollection.Empty;
        if (alignment.Strategy is PointOfPeriodAlignmentStrategy yearStrategy && yearStrategy.Level.Equals(DateAxisLevel.Year)) {
            return AxisLevelCollection.Create([yearStrategy.Level]);
        }

        if (alignment.Strategy is PointOfPeriodAlignmentStrategy pointStrategy) {
            levels = levels.Add(pointStrategy.Level);
        }

        var forceThres = 6;

        if (labelVisibility.Has(DateAxisLevel.Day) || ( ! RequiresDiscretization && resolution > forceThres )) {
            levels = levels.Add(DateAxisLevel.Day);
        }

        if (labelVisibility.Has(DateAxisLevel.Month) || ( ! RequiresDiscretization && resolution * 30 > forceThres )) {
            levels = levels.Add(DateAxisLevel.Month);
        }

        if (labelVisibility.Has(DateAxisLevel.Year) || ! labelVisibility.Has(DateAxisLevel.Day)) {
            levels = levels.Add(DateAxisLevel.Year);
        }

        // The filter runs after every level is added, including the point-of-period level, and
        // rebuilds the collection from the DateAxisLevel entries alone.
        if (alignment.Level != null) {
            // This is to be sure we aren't displaying something smaller than our aligned level
            levels = ( levels.OfType<DateAxisLevel>().Where(x => x >= alignment.Level).Pipe(AxisLevelCollection.Create) );
        }

        return levels;
    }

    /// <summary>
    /// Measures the plot length from the left edge of the first column to the right edge of the
    /// last, or from the top of the first row to the bottom of the last; for example, a left edge
    /// of 20 and a right edge of 520 give 500. Any other vector type throws NotSupportedException.
    /// </summary>
    private static double VectorSize(ICategoricalPlotVector plotVector, IMatrixInfoProvider info) {
        var start = plotVector switch {
            PlotVectorHorizontal => info.GetColumnLeft(0),
            PlotVectorVertical => info.GetRowTop(0),
            _ => throw new NotSupportedException()
        };
        var end = plotVector switch {
            PlotVectorHorizontal => info.GetColumnRight(info.ColumnCount - 1),
            PlotVectorVertical => info.GetRowBottom(info.RowCount - 1),
            _ => throw new NotSupportedException()
        };
        return end - start;
    }

    public ICategoryAxis CreateAxis(ICategoricalPlotVector plotVector, IMatrixInfoProvider info) {
        var useLegacyGranularity = Granularity is LegacyDateCategoryAxisGranularity;
        // The zero position stays 0 unless the matrix is uniform, in which case it is the X of its
        // point for a right-pointing vector and the Y otherwise.
        var zero = 0d;
        if (info is UniformMatrixInfoProvider matrixInfo) {
            zero = plotVector.ChartDirection == Vector.Right ? matrixInfo.Point.X : matrixInfo.Point.Y;
        }
        // With no non-null values and no manual bound, the range falls back to the current time.
        var start = this.MinValue.Mode == AxisValueMode.Manual ? this.MinValue.Value : this.CategoryValues.ExceptNulls().DefaultIfEmpty(DateTime.Now).Min();
        var end = this.MaxValue.Mode == AxisValueMode.Manual ? this.MaxValue.Value : this.CategoryValues.ExceptNulls().DefaultIfEmpty(DateTime.Now).Max();
        // An empty range would divide by zero when the resolution is computed, so it gets
        // resolution 0, a periodical alignment with no level, and no labels, tick marks or
        // gridlines.
        if (start == end) {
            return new DateCategoryAxis(
                this.CategoryValues, start, end, 0,
                new DateAxisAlignment(null, new PeriodicalAlignmentStrategy()),
                this.LabelTemplate,
                WeekdayStateMap.AllWorkdays(),
                this.FirstDayOfWeek,
                AxisLevelCollection.Empty, AxisLevelCollection.Empty, AxisLevelCollection.Empty,
                useLegacyGranularity, zero
            );
        }
        var vectorSize = DateCategoryAxisDefinition.VectorSize(plotVector, info);
        // Only the non-null category values decide the alignment.
        var alignment = DateCategoryAxisModule.GetAlignment(CategoryValues.ExceptNulls(), Granularity, RequiresDiscretization);
        // A continuous axis has no discretization level (null) and keeps the range as the dates give it.
        if (alignment.Level == DateAxisLevel.Year) {
            // End is pushed to the last second of its period: an end in mid-June becomes 23:59:59
            // on the last day of December of that year, so the final period is fully covered.
            start = start.StartOfYear();
            end = end.StartOfYear().AddYears(1).Subtract(TimeSpan.FromSeconds(1));
        }
        else if (alignment.Level == DateAxisLevel.Month) {
            start = start.StartOfMonth();
            end = end.StartOfMonth().AddMonths(1).Subtract(TimeSpan.FromSeconds(1));
        }
        else if (alignment.Level == DateAxisLevel.Day) {
            start = start.StartOfDay();
            end = end.StartOfDay().AddDays(1).Subtract(TimeSpan.FromSeconds(1));
        }
        // Plot units per day; 600 units over about 365 days gives roughly 1.64, which produces
        // month labels (49 units per month) and year labels (1.64 is 6 or less).
        var resolution = vectorSize / ( end - start ).TotalDays;
        var resolutionOnLevel = resolution;
        // Labels are computed first because tick marks and gridlines read the label result.
        var visibleLabels = LabelVisibility(alignment, resolutionOnLevel, plotVector.CategoryAxis);
        var visibleTickMarks = TickmarkVisibility(alignment, resolutionOnLevel, visibleLabels, plotVector.CategoryAxis);
        var visibleGridlines = GridlineVisibility(alignment, resolutionOnLevel, visibleLabels, plotVector.CategoryAxis);

        return new DateCategoryAxis(
            this.CategoryValues, start, end, resolution,
            alignment,
            this.LabelTemplate,
            WeekdayStateMap.AllWorkdays(),
            this.FirstDayOfWeek,
            visibleLabels,
            visibleTickMarks,
            visibleGridlines,
            useLegacyGranularity, zero
        );
    }

    /// <summary>
    /// Returns the first and the last index whose non-null value lies within the manual bounds,
    /// skipping nulls. For example, values [null, Jan, Mar, May] with a manual min of Feb and an
    /// automatic max give (2, 3). Either index stays null when no value qualifies.
    /// </summary>
    public (int? min, int? max) GetMinAndMaxCategoryIndexInRange() {
        if (!CategoryValues.Any()) {
            return (null, null);
        }

        int? min = null, max = null;

        for (var i = 0 ; i < this.CategoryValues.Length ; i++) {
            var value = this.CategoryValues[i];
            if (value.HasValue) {
                // An automatic min accepts the first non-null value.
                if (this.MinValue.Mode != AxisValueMode.Manual || value.Value >= this.MinValue.Value) {
                    min = i;
                    break;
                }
            }
        }

        for (var i = this.CategoryValues.Length - 1 ; i >= 0 ; i--) {
            var value = this.CategoryValues[i];
            if (value.HasValue) {
                // The scan runs backwards, so it stops at the last qualifying index.
                if (this.MaxValue.Mode != AxisValueMode.Manual || value.Value <= this.MaxValue.Value) {
                    max = i;
                    break;
                }
            }
        }

        return ( min, max );
    }
}
