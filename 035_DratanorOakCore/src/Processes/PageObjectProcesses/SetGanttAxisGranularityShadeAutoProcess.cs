/*
 * Turns automatic shading on or off for a Gantt date axis. When it is on, the shade moves to a
 * single level. The parameterless constructor only refreshes shading that is already automatic.
 * The bool constructor sets the flag explicitly. Turning it off clears the flag and leaves the
 * per-level shades as they were.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttAxisGranularityShadeAutoProcess : IProcess<DateAxisGranularity, DateAxisGranularity>
{
    private readonly bool _justRefresh;

    public SetGanttAxisGranularityShadeAutoProcess()
    {
        _justRefresh = true;
    }

    public SetGanttAxisGranularityShadeAutoProcess(bool value)
    {
        Value = value;
    }

    public bool Value { get; }

    public DateAxisGranularity Resolve(DateAxisGranularity input)
    {
        if (_justRefresh && !input.AutomaticShades)
        {
            return input;
        }
        // A refresh always re-enables here, because refresh with automatic shading off already
        // returned.
        var shouldEnableShades = _justRefresh || Value;
        input = input with
        {
            AutomaticShades = shouldEnableShades
        };
        if (shouldEnableShades)
        {
            input = input with 
            { 
                Days = input.Days with { Shade = false }, 
                Weeks = input.Weeks with { Shade = false },
                Months = input.Months with { Shade = false },
                Quarters = input.Quarters with {Shade = false},
                Years = input.Years with {Shade = false}
            }; //Set all shades false before enabling it on for the next granularityLevel.

            // The first shown level among Weeks, Months, Quarters and Years gets the shade,
            // checked in that order. Days is never shaded. Example: Weeks hidden and Months shown
            // puts the shade on Months alone. If none of the four is shown, nothing is shaded.
            input = input switch
            {
                not null when input.Weeks.Show => input with { Weeks = input.Weeks with { Shade = true } },  //Set shade on next greater.
                not null when input.Months.Show => input with { Months = input.Months with { Shade = true } },
                not null when input.Quarters.Show => input with { Quarters = input.Quarters with { Shade = true } },
                not null when input.Years.Show => input with { Years = input.Years with { Shade = true } },
                _ => input
            };
        }
        return input;
    }
}
