/*
 * Works on a DateAxisGranularity, which holds one settings record per level from days to years.
 * One method returns a copy with the separator flag set for a single level, and the other lists
 * the levels whose Show flag is on. The input is never changed, since `with` expressions build new
 * records.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;

namespace Dratanor.Oak.Core.Plotting;

public static class GanttAxisGranularityLevelsHelper
{
	/// <summary>
	/// Days and any level without its own arm fall to the default arm, so the input comes back with
	/// no separator set.
	/// </summary>
	public static DateAxisGranularity EnableSeparatorForGranularity(GranularityLevel granularityLevel, DateAxisGranularity input)
	{
		return granularityLevel switch
		{
			GranularityLevel.Weeks => input with { Weeks = input.Weeks with { Separator = true } },
			GranularityLevel.Months => input with { Months = input.Months with { Separator = true } },
			GranularityLevel.Quarters => input with { Quarters = input.Quarters with { Separator = true } },
			GranularityLevel.Years => input with { Years = input.Years with { Separator = true } },
			_ => input
		};
	}

	/// <summary>
	/// Levels are added in the fixed order Days, Weeks, Months, Quarters, Years, whatever order the
	/// input implies; when no level is shown the list is empty.
	/// </summary>
	public static IEnumerable<GranularityLevel> GetActiveLevels(DateAxisGranularity input)
	{
		var levels = new List<GranularityLevel>();
		if (input.Days.Show)
		{
			levels.Add(GranularityLevel.Days);
		}

		if (input.Weeks.Show)
		{
			levels.Add(GranularityLevel.Weeks);
		}

		if (input.Months.Show)
		{
			levels.Add(GranularityLevel.Months);
		}

		if (input.Quarters.Show)
		{
			levels.Add(GranularityLevel.Quarters);
		}

		if (input.Years.Show)
		{
			levels.Add(GranularityLevel.Years);
		}

		return levels;
	}
}
