/*
 * Turns automatic separators on or off for a Gantt date axis. It also recomputes which granularity
 * levels draw a separator. The parameterless constructor creates a refresh-only process, which
 * recomputes separators only when they are already automatic. The bool constructor sets the
 * automatic flag explicitly. Disabling leaves the existing per-level separators as they were.
 */
using System.Linq;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttAxisGranularitySeparatorAutoProcess : IProcess<DateAxisGranularity, DateAxisGranularity>
{
    /// <summary>
    /// True only when built with the parameterless constructor. Value then stays false.
    /// </summary>
    private readonly bool _justRefresh;

    public SetGanttAxisGranularitySeparatorAutoProcess()
    {
        _justRefresh = true;
    }

    public SetGanttAxisGranularitySeparatorAutoProcess(bool value)
    {
        Value = value;
    }

    public bool Value { get; }

    public DateAxisGranularity Resolve(DateAxisGranularity input)
    {
        if (_justRefresh && !input.AutomaticSeparators)
        {
            return input;
        }
        // In refresh mode this is always true, because the early return already excluded the case
        // where automatic separators are off.
        var shouldEnableSeparators = _justRefresh || Value;
        input = input with
        {
            AutomaticSeparators = shouldEnableSeparators
        };
        if (shouldEnableSeparators)
        {
            input = input with
            {
                Days = input.Days with { Separator = false }, //Days should not have a separator by default.
                Weeks = input.Weeks with { Separator = false },
                Months = input.Months with { Separator = false },
                Quarters = input.Quarters with { Separator = false },
                Years = input.Years with { Separator = false }
            };
            // Example: if the active levels after dropping Days are [Weeks, Months, Years], then
            // Months (index 1) and Years (index 2) get separators. Weeks gets none, and any fourth
            // level gets none either. With one or no remaining level, every separator stays off.
            var activeGranularityLevels = input
                .GetActiveLevels()
                .ToList();
            activeGranularityLevels.Remove(GranularityLevel.Days); //Remove Days from active GranularityLevel.
            if (activeGranularityLevels.Count > 1)
            {
                input = GanttAxisGranularityLevelsHelper
                    .EnableSeparatorForGranularity(activeGranularityLevels.ElementAt(1), input);
            }
            if (activeGranularityLevels.Count > 2)
            {
                input = GanttAxisGranularityLevelsHelper
                    .EnableSeparatorForGranularity(activeGranularityLevels.ElementAt(2), input);
            }
        }
        return input;
    }
}
