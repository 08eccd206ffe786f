/*
 * Property row for a plot definition that opens a separate editor rather than editing in place.
 * GoToAxis is the shared ShowViewableFromFactory navigation command, and CommandParameter carries
 * a content creator. When invoked, the creator builds a PlotDefinitionWrapperEditorVM from the
 * definition held at that moment.
 */
using System;
using System.Windows.Input;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Services;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
	public sealed class ShowPlotDefinitionPropertyVM : ViewModelBase
	{
		private readonly IColorSchemeResolver _colorSchemeResolver;
		private readonly IColorSwatchSource _colorSource;
		private readonly IStatefulCommandHandlerContainer _commands;
		private readonly PageObjectKey _pageObjectKey;
		private readonly IEditorViewModelFactory _viewModelFactory;
		private readonly IWindow _window;
		private IPlotDefinition _plotDefinition;
		
		public ShowPlotDefinitionPropertyVM(IPlotDefinition plotDefinition, PageObjectKey pageObjectKey, IEditorViewModelFactory viewModelFactory, IWindow window, IColorSwatchSource colorSource, IColorSchemeResolver colorSchemeResolver, IStatefulCommandHandlerContainer commands)
		{
			_plotDefinition = plotDefinition ?? throw new ArgumentNullException(nameof(plotDefinition));
			_pageObjectKey = pageObjectKey;
			_viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
			_window = window ?? throw new ArgumentNullException(nameof(window));
			_colorSource = colorSource ?? throw new ArgumentNullException(nameof(colorSource));
			_colorSchemeResolver = colorSchemeResolver ?? throw new ArgumentNullException(nameof(colorSchemeResolver));
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));
			GoToAxis = Commands.NavigationCommands.ShowViewableFromFactory;
			// The id "<key>-EditPlotDefinition" is fixed from the initial definition's key, while
			// createVM reads _plotDefinition only when it is called.
			CommandParameter = new UIOperationContentCreator(createVM, _plotDefinition.Key.ToString() + "-EditPlotDefinition");
		}

		public UIOperationContentCreator CommandParameter { get; }
		public ICommand GoToAxis { get; }
		public ICommand SetValueCommand { get; set; }
		/// <summary>
		/// Reads every field at call time, so an editor created after UpdateValue starts from the
		/// newer definition.
		/// </summary>
		private IViewable createVM() =>
			new PlotDefinitionWrapperEditorVM(_plotDefinition, _pageObjectKey, _viewModelFactory, _window, _colorSource, _colorSchemeResolver, _commands);

		public void UpdateValue(IPlotDefinition plotDefinition)
		{
			// An editor that is already open is not touched here; it follows changes through its
			// own observer.
			_plotDefinition = plotDefinition ?? throw new ArgumentNullException(nameof(plotDefinition));
		}
	}
}
