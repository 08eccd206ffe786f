/*
 * Modifiable page object result that also lists its plot definition results.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes;

public interface IPlotPageObjectResult : IModifiablePageObjectResult
{
    ImmutableArray<PlotDefinitionResult> PlotDefinitions { get; }
}
