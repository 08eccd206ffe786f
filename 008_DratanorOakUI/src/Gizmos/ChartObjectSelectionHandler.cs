/*
 * Turns mouse presses on one chart page object into selection changes and editor or toolbox UI.
 * OnMouseDown records the position, button and modifiers of a press, and opens the data table
 * editor on a multi-click. OnMouseUp counts the press as a click only if the pointer moved less
 * than the threshold, sends it to the left- or right-click path, then clears the record. The
 * recorded press in _mouseDownData is the only state shared between the mouse callbacks, so a
 * mouse-up is acted on only after a mouse-down on this handler.
 */
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using System.Windows.Input;
using Dratanor.Input;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Dratanor.Oak.UI.Services;
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Processes;
using static Dratanor.Foundation.ObjectExtensions;
using System.Windows;

namespace Dratanor.Oak.UI.Gizmos
{
	internal class ChartObjectSelectionHandler : ISelectionHandler
	{
		/// <summary>
		/// Same units as GetPosition relative to _pageObjectControl; a press that drifts by (6, 8)
		/// has length 10 and is therefore no longer a click.
		/// </summary>
		private const double c_clickThresholdDistance = 10.0;
		private readonly IColorSchemeResolver _colorSchemeResolver;
		private readonly IColorSwatchSource _colorSource;
		private readonly IStatefulCommandHandlerContainer _commands;
		private readonly IConfiguration _configuration;
		private readonly IFontRepository _fontRepository;
		private readonly IHighlightPipeline _highlightPipeline;
		private readonly PageObjectControl _pageObjectControl;
		private readonly PageObjectKey _pageObjectKey;
		private readonly IProjectPipeline _projectPipeline;
		private readonly ISelectionPipeline _selectionPipeline;
		private readonly ISelectionResultInspector _selectionInspector = new SelectionResultInspector();
		private readonly IUIHandler _uiHandler;
		private readonly IViewModelFactory _viewModelFactory;
		private readonly IWindow _window;
		/// <summary>
		/// Pending press written by OnMouseDown and consumed by OnMouseUp; Empty means there is no
		/// press to complete.
		/// </summary>
		private MouseData _mouseDownData = MouseData.Empty;

		public ChartObjectSelectionHandler(IWindow window, IProjectPipeline projectPipeline, ISelectionPipeline selectionPipeline, IHighlightPipeline highlightPipeline, IStatefulCommandHandlerContainer commands, IUIHandler uiHandler, PageObjectControl pageObjectControl, IFontRepository fontRepository, IColorSwatchSource colorSource, IColorSchemeResolver colorSchemeResolver, PageObjectKey pageObjectKey, IConfiguration configuration, IViewModelFactory viewModelFactory)
		{
			_window = window ?? throw new System.ArgumentNullException(nameof(window));
			_projectPipeline = projectPipeline ?? throw new System.ArgumentNullException(nameof(projectPipeline));
			_selectionPipeline = selectionPipeline ?? throw new System.ArgumentNullException(nameof(selectionPipeline));
			_highlightPipeline = highlightPipeline ?? throw new System.ArgumentNullException(nameof(highlightPipeline));
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));
			_uiHandler = uiHandler ?? throw new System.ArgumentNullException(nameof(uiHandler));
			_pageObjectControl = pageObjectControl ?? throw new ArgumentNullException(nameof(pageObjectControl));
			_fontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
			_colorSource = colorSource ?? throw new ArgumentNullException(nameof(colorSource));
			_colorSchemeResolver = colorSchemeResolver ?? throw new ArgumentNullException(nameof(colorSchemeResolver));
			_pageObjectKey = pageObjectKey;
			_configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
			_viewModelFactory = viewModelFactory ?? throw new System.ArgumentNullException(nameof(viewModelFactory));
		}

		/// <summary>
		/// Compares the Euclidean length of the offset between the current pointer and the stored
		/// press, both measured against _pageObjectControl; empty data reports false.
		/// </summary>
		private bool IsClickThresholdReached(MouseData mouseDownData, MouseEventArgs e)
		{
			if (mouseDownData.IsEmpty) { return false; }
			double distance = (e.GetPosition(_pageObjectControl) - mouseDownData.Position).Length;
			return (distance >= c_clickThresholdDistance);
		}

		private void OnLeftClick(MouseData mouseData)
		{
			var selectionResult = _selectionPipeline.LastResult;
			// If the last selection result has no chart entry for this key, the method returns
			// before any toolbox opens or the highlight is cleared.
			var chartObjectSelectionResult = selectionResult.FindPageObjectResult<ChartObjectSelectionResult>(_pageObjectKey);
			if (chartObjectSelectionResult is null) { return; }
			// When parts inside the chart are sub-selected, clicking the chart replaces the
			// selection with the whole chart object alone.
			if (_selectionInspector.HasSubSelections(chartObjectSelectionResult))
			{
				var process = new SelectOnlyPageObjectProcess(ChartObjectSelection.Create(_pageObjectKey));
				_selectionPipeline.Push(process.Resolve(selectionResult));
			}
			// Uses the snapshot read before the push above, not the result that was just pushed.
			if (selectionResult.PageObjectSelections.Length == 1)
			{
				// Follows active page, then project page, then its font family source; Unwrap is
				// given an InvalidOperationException for when that chain yields nothing.
				var fontFamilySource = _window.ActivePageKey.PipeMaybe(x => _projectPipeline.LastResult.Project.FindPage(x))
					.PipeMaybe(x => x.Settings.GetFontFamilySource()).Unwrap(new InvalidOperationException("Cannot find the font family source"));
				var placement = FloatingToolboxDefaultPlacement.Create(_pageObjectControl, mouseData.Position);
				// The editor view model is built inside a delegate, with an id of
				// "EditChartObject-" plus the key text.
				var createContent = new UIOperationContentCreator(() =>
					_viewModelFactory.Create<IChartObjectToolboxEditorVM>(vm => vm.Set(_pageObjectKey, _colorSchemeResolver, _colorSource, fontFamilySource)),
					"EditChartObject-" + _pageObjectKey.ToString());
				var operation = UIFloatingToolboxOperation.Create(createContent, placement);
				_uiHandler.Execute(operation);
			}
			// Runs on every left click that found a chart entry, whether or not a toolbox opened.
			_highlightPipeline.Push(PageHighlight.Empty);
		}

		void ISelectionHandler.OnMouseDown(ModifierKey key, MouseButtonEventArgs e)
		{
			// A double-click opens the editor, yet the press is still recorded, so the matching
			// mouse-up also runs the click path.
			if (e.ClickCount > 1) { OpenEditor(); }
			// Only right presses are marked handled and so stop routing further; left and other
			// presses stay open to other handlers.
			e.Handled = e.ChangedButton == MouseButton.Right;
			var position = e.GetPosition(_pageObjectControl);
			_mouseDownData = new MouseData(e.Source, position, key, e.ChangedButton, _pageObjectControl);
		}

		void ISelectionHandler.OnMouseMove(MouseEventArgs e)
		{
			// Moves are never consumed; drag distance is checked only at mouse-up.
			e.Handled = false;
		}

		void ISelectionHandler.OnMouseUp(MouseButtonEventArgs e)
		{
			// A drag past the threshold, or a button other than left or right, does nothing but
			// clear the record.
			if (!_mouseDownData.IsEmpty && !IsClickThresholdReached(_mouseDownData, e))
			{
				if (_mouseDownData.MouseButton == MouseButton.Left)
				{
					OnLeftClick(_mouseDownData);
				}
				else if (_mouseDownData.MouseButton == MouseButton.Right)
				{
					OnRightClick();
				}
			}
			// Cleared in every case so a later mouse-up without its own press is ignored.
			_mouseDownData = MouseData.Empty;
		}

		/// <summary>
		/// Unlike the left path, this always narrows the selection to the chart and opens no UI.
		/// </summary>
		private void OnRightClick()
		{
			var selectionResult = _selectionPipeline.LastResult;
			var process = new SelectOnlyPageObjectProcess(ChartObjectSelection.Create(_pageObjectKey));
			_selectionPipeline.Push(process.Resolve(selectionResult));
		}

		private void OpenEditor()
		{
			// Opens with no cells preselected, placed at the mouse position.
			var command = new ShowDataTableEditorCommand(_pageObjectKey, ImmutableArray<CellDataKey>.Empty, FloatingEditorPositionContext.MousePositionInstance);
			_commands.Bake(command).Execute();
		}
	}
}
