/*
 * Annotation that exposes the plot kind of a syntax node.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IPlotKindAnnotation : ISyntaxNodeAnnotation
{
    PlotKind PlotKind { get; }
}
