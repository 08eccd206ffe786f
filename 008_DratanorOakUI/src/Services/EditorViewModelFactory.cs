/*
 * Routes editor creation for filters, modifiers and plot definitions to the matching specialised
 * factory, adding the window's stateful command container. That container is read from the UI
 * manager on every call and not held, so editors made at different times get whatever container
 * the UI manager has then. The routed command binding treats the navigation command's parameter as
 * the content creator to show.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// Creates the editors of filters, modifiers and plot definitions of the window's page objects,
    /// their changes going through the window's command handlers, and the handler that opens the
    /// editor content a navigation command names.
    /// </summary>
    public sealed class EditorViewModelFactory : IEditorViewModelFactory
    {
        private readonly IFilterViewModelFactory _filterViewModelFactory;
        private readonly IModifierViewModelFactory _modifierViewModelFactory;
        private readonly IPlotDefinitionVIewModelFactory _plotDefinitionViewModelFactory;
        private readonly IUIManager _uiManager;
        private readonly IWindow _window;

        /// <summary>
        /// Called by IoC
        /// </summary>
        public EditorViewModelFactory(IWindow window, IUIManager uiManager, IFilterViewModelFactory filterViewModelFactory,
            IModifierViewModelFactory modifierViewModelFactory, IPlotDefinitionVIewModelFactory plotDefinitionViewModelFactory)
        {
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _uiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            _filterViewModelFactory = filterViewModelFactory ?? throw new ArgumentNullException(nameof(filterViewModelFactory));
            _modifierViewModelFactory = modifierViewModelFactory ?? throw new ArgumentNullException(nameof(modifierViewModelFactory));
            _plotDefinitionViewModelFactory = plotDefinitionViewModelFactory ?? throw new ArgumentNullException(nameof(plotDefinitionViewModelFactory));
        }

        /// <summary>
        /// Read at each editor creation rather than in the constructor, so constructing this
        /// factory never touches the UI manager's container.
        /// </summary>
        private IStatefulCommandHandlerContainer Commands => _uiManager.StatefulCommandHandlerContainer;

        /// <summary>
        /// Of the three editor kinds, only the filter editor also receives the window.
        /// </summary>
        public IViewModel CreateFilterViewModel(IFilter filter, PageObjectKey pageObjectKey)
            => _filterViewModelFactory.CreateViewModel(filter, pageObjectKey, _window, Commands);

        public IViewModel CreateModifierViewModel(IModifier modifier, PageObjectKey pageObjectKey)
            => _modifierViewModelFactory.CreateViewModel(modifier, pageObjectKey, Commands);

        public IPropertyEditVM<PlotDefinitionObserverResult, IPlotDefinition> CreatePlotDefinitionViewModel(IPlotDefinition plotDefinition, PageObjectKey key)
            => _plotDefinitionViewModelFactory.CreateViewModel(plotDefinition, key, Commands);

        /// <summary>
        /// ShowViewableFromFactory carries the content creator of the editor to open as its
        /// parameter.
        /// </summary>
        public ImmutableArray<RoutedCommandHandler> CreateRoutedCommandBindings(PageObjectKey pageObjectKey)
        {
            // The cast throws InvalidCastException when the parameter is non-null and not a
            // UIOperationContentCreator.
            return ImmutableArray.Create(
                new RoutedCommandHandler(NavigationCommands.ShowViewableFromFactory, parameter => (UIOperationContentCreator)parameter));
        }
    }
}
