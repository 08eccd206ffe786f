using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Alignment mode for date axis.
/// Controls whether dates are snapped to period boundaries and how.
/// </summary>
//[SPEC: Alignment]
/// <param name="Level">Alignment resolution (Day, Month, Year).</param>
/// <param name="Strategy">Strategy for how to align dates (periodical vs. points).</param>
public record DateAxisAlignment(DateAxisLevel Level, IDateAxisAlignmentStrategy Strategy);
