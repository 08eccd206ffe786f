namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The rendered form of <see cref="AtStackNet"/>: the index of its category.
/// </summary>
public sealed record AtStackNetUI(int CategoryIndex) : ICategoryTargetUI;
