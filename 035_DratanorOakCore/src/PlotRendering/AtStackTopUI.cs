namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The rendered form of <see cref="AtStackTop"/>: the index of its category.
/// </summary>
public sealed record AtStackTopUI(int CategoryIndex) : ICategoryTargetUI;
