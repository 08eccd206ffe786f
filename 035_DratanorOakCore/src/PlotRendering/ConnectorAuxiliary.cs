using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A connector line from one category's stack to another's. Without a series index an end meets
/// the top of its stack; with one it meets that series' segment.
/// </summary>
public sealed record ConnectorAuxiliary(
    ISyntaxNodePath Path,
    int FromCategoryIndex,
    int? FromSeriesIndex,
    int ToCategoryIndex,
    int? ToSeriesIndex,
    Color Color,
    int ZOrder,
    double LineThickness,
    Line LineDashStyle) : ICategoricalPlotAuxiliary;
