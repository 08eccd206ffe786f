/*
 * Builds date axis labels by pairing a date with the format for an axis level and passing both to
 * a factory supplied by the caller. The fixed per-level methods and CreateLabel share the same
 * format fields, so they produce identical labels for the same level.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ChartLabelDateTemplate
{
    public ChartLabelDateTemplate(Func<DateTimeInvariant, DateAxisLevel, ChartLabel> factory)
    {
        // The factory is checked once here, so every Create method can invoke it without a null
        // check.
        _factory = factory ?? throw new ArgumentNullException(nameof(factory));
    }

    public ChartLabel CreateDayLabel(DateTime date)
        => _factory.Invoke(new(date, _day), DateAxisLevel.Day);

    public ChartLabel CreateLabel(DateTime date, DateAxisLevel level)
    {
        // Weeks, Month, Quarters and Year each select their own format. Any other level, including
        // Day, falls back to the day format while still passing the original level to the factory.
        var format = level.Equals(DateAxisLevel.Weeks) ? _week
            : level.Equals(DateAxisLevel.Month) ? _month
            : level.Equals(DateAxisLevel.Quarters) ? _quarter
            : level.Equals(DateAxisLevel.Year) ? _year
            : _day;

        return _factory.Invoke(new(date, format), level);
    }

    public ChartLabel CreateMonthLabel(DateTime date)
        => _factory.Invoke(new(date, _month), DateAxisLevel.Month);

    public ChartLabel CreateQuarterLabel(DateTime date)
        => _factory.Invoke(new(date, _quarter), DateAxisLevel.Quarters);

    public ChartLabel CreateWeekLabel(DateTime date)
        => _factory.Invoke(new(date, _week), DateAxisLevel.Weeks);

    public ChartLabel CreateYearLabel(DateTime date)
        => _factory.Invoke(new(date, _year), DateAxisLevel.Year);

    private readonly Func<DateTimeInvariant, DateAxisLevel, ChartLabel> _factory;
    /// <summary>
    /// The formats are set per instance and never reassigned, so every label from one template uses
    /// the same format for a given level.
    /// </summary>
    private DateTimeInvariantFormat _day = new("d");
    private DateTimeInvariantFormat _month = new("MMM");
    private DateTimeInvariantFormat _quarter = new("\"Q\"q");
    private DateTimeInvariantFormat _week = new("Ww");
    private DateTimeInvariantFormat _year = new("yyyy");
}
