/*
 * Modifiable page object result for an object that refers to a plot definition, exposing both the
 * referring object and the referenced key.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes;

public interface IPlotReferencePageObjectResult : IModifiablePageObjectResult
{
    IPlotReferencePageObject PlotDefinitionReference { get; }
    PlotDefinitionKey PlotDefinitionReferenceKey { get; }
}
