using Grunt.Chromatics;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The auxiliary used to represent a ValueLine
/// </summary>
/// <remarks>
/// Originator should be IConstantValue.
/// </remarks>
public sealed record ValueLineAuxiliary(
    ISyntaxNodePath Path,
    double Value,
    ChartLabel Label,
    int ZOrder,
    Color LineColor,
    double LineThickness,
    Line LineDashStyle,
    Color FillColor = default,
    MarkerKind MarkerKind = MarkerKind.None,
    Color MarkerFill = default,
    uint MarkerWidth = 0,
    uint MarkerHeight = 0,
    INumberFormat LabelNumberFormat = null) : IPlotAuxiliary
{
    ///<summary>The marker size.</summary>
    public const double c_arrowSize = 6d;

    ///<summary>The marker margin.</summary>
    public const double c_arrowMargin = 3d;
}
