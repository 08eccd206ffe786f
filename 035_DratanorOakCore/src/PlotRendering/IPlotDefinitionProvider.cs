/*
 * Exposes a plot definition and builds a modifier that applies a replacement definition.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlotDefinitionProvider
{
    IPlotDefinition PlotDefinition { get; }

    IModifier WithPlotDefinition(IPlotDefinition plotDefinition);
}
