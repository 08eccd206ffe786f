/*
 * Builds editor view models for filters, modifiers and plot definitions of the page object named
 * by a PageObjectKey, plus the routed command handlers for that page object. Filter and modifier
 * editors come back as plain IViewModel, while the plot definition editor is typed to take
 * PlotDefinitionObserverResult input and output IPlotDefinition.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.ViewModels;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.Services
{
    public interface IEditorViewModelFactory
    {
        IViewModel CreateFilterViewModel(IFilter filter, PageObjectKey pageObjectKey);
        IViewModel CreateModifierViewModel(IModifier modifier, PageObjectKey pageObjectKey);
        IPropertyEditVM<PlotDefinitionObserverResult, IPlotDefinition> CreatePlotDefinitionViewModel(IPlotDefinition plotDefinition, PageObjectKey key);
        ImmutableArray<RoutedCommandHandler> CreateRoutedCommandBindings(PageObjectKey pageObjectKey);
    }
}
