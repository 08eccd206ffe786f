namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Alignment mode for date axis, aligning tick marks to period boundaries evenly.
/// Controls whether dates are snapped to period boundaries and how.
/// </summary>
//[SPEC: Alignment]
public record PeriodicalAlignmentStrategy() : IDateAxisAlignmentStrategy;
