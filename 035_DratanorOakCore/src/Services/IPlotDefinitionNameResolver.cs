/*
 * Resolves a plot definition's default name from the definition itself, or a name from its
 * PlotDefinitionKey.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Services;

public interface IPlotDefinitionNameResolver
{
    string ResolveDefaultName(
        IPlotDefinition plotDefinition);

    string ResolveName(PlotDefinitionKey plotDefinitionKey);
}
