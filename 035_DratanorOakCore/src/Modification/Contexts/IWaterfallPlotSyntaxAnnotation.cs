/*
 * Adds an optional chart flow direction to a plot annotation that is also a syntax node
 * annotation.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface IWaterfallPlotSyntaxAnnotation : IPlotSyntaxAnnotation, ISyntaxNodeAnnotation
{
    ChartFlowDirection? FlowDirection { get; }
}
