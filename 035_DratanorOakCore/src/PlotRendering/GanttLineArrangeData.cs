/*
 * Immutable record holding one row's vertical layout (top, height, margin, padding above and
 * below) with the syntax node path it belongs to.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation.Memory;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record GanttLineArrangeData(
    double RowTop,
    double RowHeight,
    Thickness Margin,
    double PaddingAbove,
    double PaddingBelow,
    SyntaxNodePath<IPlotSyntaxAnnotation> NodePath
);
