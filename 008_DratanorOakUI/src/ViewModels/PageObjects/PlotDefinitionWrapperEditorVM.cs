/*
 * Editor view model that wraps a plot definition editor for one page object. A
 * PlotDefinitionObserver feeds it updates, and the last result is replayed at construction. Each
 * update either rebuilds Content, when none exists or the plot definition's runtime type changed,
 * or pushes the new value into the existing Content. Edits come back through Content's
 * SetValueCommand and run as a ChangePlotDefinitionCommand. EnvironmentTrigger fires on
 * deselection, page-object removal or plot-definition removal, and Dispose releases it together
 * with the observer, once.
 */
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using System;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
	public sealed class PlotDefinitionWrapperEditorVM : ViewModelBase, IViewableWithMetaData, IDisposable, IEnvironmentTriggerProvider
	{
		private readonly IColorSchemeResolver _colorSchemeResolver;
		private readonly IColorSwatchSource _colorSource;
		private readonly IStatefulCommandHandlerContainer _commands;
		/// <summary>
		/// Guard so that only the first Dispose call releases the observer and trigger.
		/// </summary>
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
		private readonly PageObjectKey _pageObjectKey;
		private readonly IEditorViewModelFactory _viewModelFactory;
		private readonly IWindow _window;

		private Events.EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
		private PlotDefinitionObserver _observer;
		private IPlotDefinition _plotDefinition;

		public PlotDefinitionWrapperEditorVM(IPlotDefinition plotDefinition, PageObjectKey pageObjectKey, IEditorViewModelFactory viewModelFactory, IWindow window, IColorSwatchSource colorSource, IColorSchemeResolver colorSchemeResolver, IStatefulCommandHandlerContainer commands)
		{
			_plotDefinition = plotDefinition ?? throw new ArgumentNullException(nameof(plotDefinition));
			_pageObjectKey = pageObjectKey;
			_viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
			_window = window ?? throw new ArgumentNullException(nameof(window));
			_colorSource = colorSource ?? throw new ArgumentNullException(nameof(colorSource));
			_colorSchemeResolver = colorSchemeResolver ?? throw new ArgumentNullException(nameof(colorSchemeResolver));
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));
			MetaData = new ManualMetaData("Edit style", AbstractIcons.AxisSplitterData);
			// All fields the Handle callback reads must be set before this point, because the next
			// line invokes it synchronously with the last result.
			_observer = new PlotDefinitionObserver(_window.Session.Pipeline, _plotDefinition.Key, Handle);
			_observer.CallbackWithLastResult();
			// Built from three triggers: this page object deselected in the window's selection
			// pipeline, the page object removed, or this plot definition's key removed from the
			// session.
			EnvironmentTrigger = new CompositeEnvironmentTrigger(new PageObjectDeselectedEnvironmentTrigger(_pageObjectKey, _window.SelectionPipeline), new PageObjectRemovedEnvironmentTrigger(_window.Session.Pipeline, _pageObjectKey), new PlotDefinitionRemovedEnvironmentTrigger(_window.Session.Pipeline, _plotDefinition.Key));
		}

		public IPropertyEditVM<Core.Processes.PlotDefinitionObserverResult, IPlotDefinition> Content { get; private set; }
		public IEnvironmentTrigger EnvironmentTrigger { get; }
		public IUIMetaData MetaData { get; }
		public Events.IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged { get { return _metaDataChanged.Get(); } }

		private void Handle(Foundation.Maybe<PlotDefinitionObserverResult> result)
		{
			// An empty result keeps the current definition and Content unchanged.
			if (!result.HasValue) { return; }
			var oldPlotDefinition = _plotDefinition;
			_plotDefinition = result.Value.PlotDefinition;
			// A different runtime type, for example a switch to another plot kind, needs a
			// different editor, so a new one is created, wired and announced through
			// PropertyChanged. The same type only receives the new value.
			if (Content is null || _plotDefinition.GetType() != oldPlotDefinition.GetType())
			{
				Content = _viewModelFactory.CreatePlotDefinitionViewModel(_plotDefinition, _pageObjectKey);
				Content.SetValueCommand = new RelayCommand<IPlotDefinition>(OnSetValueCommand);
				OnPropertyChanged(nameof(Content));
				return;
			}
			Content.UpdateValue(result.Value);
		}

		private void OnSetValueCommand(IPlotDefinition value)
		{
			// Routes edits through the command container instead of mutating _plotDefinition; the
			// change returns later through the observer.
			var command = new ChangePlotDefinitionCommand(_pageObjectKey, value);
			_commands.Bake(command).Execute();
		}

		public void Dispose()
		{
			// Later calls, including concurrent ones, return here without disposing again.
			if (_isDisposed.CompareExchangeTo(true)) { return; }
			_observer.Dispose();
			EnvironmentTrigger.Dispose();
		}
	}
}
