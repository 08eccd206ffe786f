namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The rendered form of <see cref="AfterCategoryLevelDifferencePlacement"/>: the index of the
/// category the bracket follows.
/// </summary>
public sealed record AfterCategoryLevelDifferencePlacementUI(int CategoryIndex) : ILevelDifferencePlacementUI;
