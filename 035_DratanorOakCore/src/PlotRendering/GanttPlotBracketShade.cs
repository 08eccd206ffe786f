/*
 * Immutable record linking a bracket shade annotation's syntax path to the shade style used to
 * draw it.
 */
using Dratanor.Foundation.Memory;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record GanttPlotBracketShade(
    SyntaxNodePath<GanttBracketShadeAnnotation> Path,
    GanttPlotBracketShadeStyle Style
);
