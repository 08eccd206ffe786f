namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The rendered form of <see cref="AtStackBottom"/>: the index of its category.
/// </summary>
public sealed record AtStackBottomUI(int CategoryIndex) : ICategoryTargetUI;
