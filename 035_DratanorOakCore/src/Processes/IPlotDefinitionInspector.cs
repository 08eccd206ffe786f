/*
 * Resolves a plot type from a plot definition or from its key; both return nullable values, so a
 * type may stay unresolved.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes;

public interface IPlotDefinitionInspector
{
    PlotType? ResolveDefaultPlotType(IPlotDefinition plotDefinition);
    PlotType? ResolvePlotType(PlotDefinitionKey plotDefinitionKey);
}
