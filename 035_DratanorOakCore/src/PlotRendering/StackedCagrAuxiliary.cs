using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Stacked-cluster CAGR annotation between two categories of the same series.
/// </summary>
public sealed record StackedCagrAuxiliary(
    ISyntaxNodePath Path,
    ChartLabel Label,
    int ZOrder,
    int FromCategoryIndex,
    int ToCategoryIndex,
    Color LineColor,
    double LineThickness,
    bool ArrangeMapBasedCagrPosition) : ICagrAuxiliary;
