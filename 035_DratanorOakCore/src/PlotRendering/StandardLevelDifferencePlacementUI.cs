namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The rendered form of <see cref="StandardLevelDifferencePlacement"/>.
/// </summary>
public sealed record StandardLevelDifferencePlacementUI(bool IsNear) : ILevelDifferencePlacementUI
{
    public static StandardLevelDifferencePlacementUI Near { get; } = new(true);

    public static StandardLevelDifferencePlacementUI Far { get; } = new(false);
}
