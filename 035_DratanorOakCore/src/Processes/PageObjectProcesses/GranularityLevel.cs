/*
 * Granularities are declared from Days up to Years, so the default value 0 is Days.
 */
namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public enum GranularityLevel
{
    Days,
    Weeks,
    Months,
    Quarters,
    Years,
}
