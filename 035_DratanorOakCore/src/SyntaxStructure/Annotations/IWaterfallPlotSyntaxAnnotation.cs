/*
 * Categorical plot annotation for waterfalls with an optional flow direction, which may be null.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IWaterfallPlotSyntaxAnnotation : ICategoricalPlotSyntaxAnnotation
{
    ChartFlowDirection? FlowDirection { get; }
}
