namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The rendered form of <see cref="AtZero"/>: the index of its category.
/// </summary>
public sealed record AtZeroUI(int CategoryIndex) : ICategoryTargetUI;
