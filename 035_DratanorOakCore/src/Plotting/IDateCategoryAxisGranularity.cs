namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Which date levels (day, month, year) a date category axis labels: chosen from the data's
/// resolution (automatic, legacy) or by the user (manual).
/// </summary>
public interface IDateCategoryAxisGranularity
{
}
