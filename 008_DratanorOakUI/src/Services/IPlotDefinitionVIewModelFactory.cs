/*
 * Builds a property editor view model for a plot definition on a page object, typed to take
 * PlotDefinitionObserverResult updates and output IPlotDefinition, using the given stateful
 * command container.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.UI.Services
{
    public interface IPlotDefinitionVIewModelFactory
    {
        IPropertyEditVM<PlotDefinitionObserverResult, IPlotDefinition> CreateViewModel(IPlotDefinition plotDefinition, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands);
    }
}
