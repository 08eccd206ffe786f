/*
 * A fixed table holding the state of each day of the week, indexed by DayOfWeek. It is built
 * either from a culture's GetWeekdayState rules or as all workdays. The counts are recomputed on
 * each call, and workday-morning days fall in neither the weekend count nor the workday count.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;

namespace Dratanor.Data.Localization;

public sealed class WeekdayStateMap
{
    public static WeekdayStateMap AllWorkdays()
    {
        var days = Enum.GetValues<DayOfWeek>();
        var builder = ImmutableArray.CreateBuilder<WeekdayState>(days.Length);

        foreach (var _ in days)
        {
            builder.Add(WeekdayState.Workday);
        }

        return new WeekdayStateMap(builder.MoveToImmutable());
    }

    public static WeekdayStateMap Create(CultureInfo cultureInfo)
    {
        var days = Enum.GetValues<DayOfWeek>();
        var builder = ImmutableArray.CreateBuilder<WeekdayState>(days.Length);

        foreach (var dayOfWeek in days)
        {
            builder.Add(cultureInfo.GetWeekdayState(dayOfWeek));
        }

        return new WeekdayStateMap(builder.MoveToImmutable());
    }

    private readonly ImmutableArray<WeekdayState> _map;

    private WeekdayStateMap(ImmutableArray<WeekdayState> map)
    {
        _map = map;
    }

    public int NumberOfWeekdays => _map.Length;
    public int NumberOfWeekendDays => _map.Count(x => x == WeekdayState.Weekend);
    public int NumberOfWorkdays => _map.Count(x => x == WeekdayState.Workday);

    /// <summary>
    /// The cast works because DayOfWeek runs from 0 for Sunday to 6 for Saturday, the same order in
    /// which Enum.GetValues filled the array.
    /// </summary>
    public WeekdayState GetWeekdayState(DayOfWeek dayOfWeek)
        => _map[(int)dayOfWeek];
}
