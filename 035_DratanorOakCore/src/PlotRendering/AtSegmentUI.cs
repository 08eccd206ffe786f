namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The rendered form of <see cref="AtSegment"/>: the indices of its category and series.
/// </summary>
public sealed record AtSegmentUI(int CategoryIndex, int SeriesIndex) : ICategoryTargetUI, ISeriesTargetUI;
