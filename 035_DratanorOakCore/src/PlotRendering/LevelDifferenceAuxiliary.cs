using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Level-difference hover affordance between two named interaction targets.
/// </summary>
public sealed record LevelDifferenceAuxiliary(
    ISyntaxNodePath Path,
    ChartLabel Label,
    int ZOrder,
    IInteractionTargetUI From,
    IInteractionTargetUI To,
    ILevelDifferencePlacementUI Placement,
    Color LineColor,
    double LineThickness,
    bool UseSmartPlacement) : IMeasurableAuxiliary
{
     /// <summary>
     /// Unlike the positional members, this colour can only be set through an object initializer;
     /// when omitted it falls back to the chart-wide default for level-difference guide lines.
     /// </summary>
     public Color GuideLineColor { get; init; } = ChartConstants.DefaultLevelDifferenceGuideLineColor;

    /// <summary>No retained band contribution; the auxiliary overlays the plot.</summary>
    public SpacingData Measure(IPlotVector vector) => SpacingData.Empty;
}
