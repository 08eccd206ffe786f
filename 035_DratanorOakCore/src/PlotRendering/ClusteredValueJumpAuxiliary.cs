using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A value jump between one series at one category and one series at another, in a clustered
/// plot.
/// </summary>
public sealed record ClusteredValueJumpAuxiliary(
    ISyntaxNodePath Path,
    ChartLabel Label,
    int ZOrder,
    int FromCategoryIndex,
    int ToCategoryIndex,
    int FromSeriesIndex,
    int ToSeriesIndex,
    Color LineColor,
    double LineThickness) : IValueJumpAuxiliary, IClusteredPlotAuxiliary
{
    /// <summary>
    /// 1 when the jump runs to a later category, -1 to an earlier one, 0 within one category.
    /// </summary>
    public int DirectionSign() => Math.Sign(ToCategoryIndex - FromCategoryIndex);
}
