/*
 * Result for a modifiable page object that exposes the plot definition reference it holds and that
 * reference's key.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes;

public interface IPlotDefinitionReferenceResult : IModifiablePageObjectResult
{
    IPlotDefinitionReference PlotDefinitionReference { get; }
    PlotDefinitionKey PlotDefinitionReferenceKey { get; }
}
