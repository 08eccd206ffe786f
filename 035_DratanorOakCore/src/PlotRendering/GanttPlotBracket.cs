/*
 * Immutable record pairing a start and end time with a bracket annotation's syntax path, style,
 * shade and label.
 */
using Dratanor.Foundation.Memory;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record GanttPlotBracket(
    DateTime Start,
    DateTime End,
    SyntaxNodePath<GanttBracketAnnotation> Path,
    GanttPlotBracketStyle Style,
    GanttPlotBracketShade Shade,
    ChartLabel Label
);
