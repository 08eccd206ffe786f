/*
 * Gantt date-axis granularity as a value record: a level setting for each of days, weeks, months,
 * quarters and years, plus two automatic flags. GetActiveLevels passes the whole record to
 * GanttAxisGranularityLevelsHelper, which works out the levels. The serializer stores the seven
 * members under ids 0 to 6 in declaration order.
 */
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The levels of a Gantt date axis. With AutomaticSeparators or AutomaticShades the separators or
/// shades follow the shown levels whenever those change.
/// </summary>
public sealed record DateAxisGranularity(
    DateAxisGranularityLevel Days,
    DateAxisGranularityLevel Weeks,
    DateAxisGranularityLevel Months,
    DateAxisGranularityLevel Quarters,
    DateAxisGranularityLevel Years,
    bool AutomaticSeparators,
    bool AutomaticShades)
{
    /// <summary>
    /// Each call asks the helper again, so the result always reflects this record's current values
    /// and nothing is cached.
    /// </summary>
    public IEnumerable<GranularityLevel> GetActiveLevels() => GanttAxisGranularityLevelsHelper.GetActiveLevels(this);

    public sealed class Serializer : CompositeSerializer<DateAxisGranularity>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<DateAxisGranularityLevel>(0, nameof(Days));
            RegisterMember<DateAxisGranularityLevel>(1, nameof(Weeks));
            RegisterMember<DateAxisGranularityLevel>(2, nameof(Months));
            RegisterMember<DateAxisGranularityLevel>(3, nameof(Quarters));
            RegisterMember<DateAxisGranularityLevel>(4, nameof(Years));
            RegisterMember<bool>(5, nameof(AutomaticSeparators));
            RegisterMember<bool>(6, nameof(AutomaticShades));
        }
    }
}
