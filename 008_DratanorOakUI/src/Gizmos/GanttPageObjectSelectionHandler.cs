/*
 * Turns mouse presses on a Gantt page object into selection and editing actions. Mouse down
 * records the source, position, modifier and button, and mouse up counts the gesture as a click
 * only if the pointer moved less than the threshold in between. A left click narrows any
 * sub-selection to the whole object, opens a floating toolbox editor when exactly one page object
 * was selected, and clears highlighting. A right click selects this object only when nothing is
 * selected. The recorded mouse-down state is cleared after every mouse-up.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Dratanor.Foundation;
using Dratanor.Input;

namespace Dratanor.Oak.UI.Gizmos
{
    internal class GanttPageObjectSelectionHandler : ISelectionHandler
    {
        /// <summary>
        /// Maximum pointer travel for a click, measured in the control's GetPosition coordinates:
        /// moving 6 right and 8 down gives a length of 10, which already counts as a drag.
        /// </summary>
        private const double c_clickThresholdDistance = 10.0;
        private readonly IColorSchemeResolver _colorSchemeResolver;
        private readonly IColorSwatchSource _colorSource;
        private readonly IHighlightPipeline _highlightPipeline;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IViewModelFactory _viewModelFactory;
        private readonly PageObjectControl _pageObjectControl;
        private readonly PageObjectKey _pageObjectKey;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly ISelectionResultInspector _selectionInspector = new SelectionResultInspector();
        private readonly IUIHandler _uiHandler;
        private readonly IWindow _window;
        /// <summary>
        /// Stays Empty between gestures, so a mouse-up with no matching mouse-down in this handler
        /// does nothing.
        /// </summary>
        private MouseData _mouseDownData = MouseData.Empty;

        public GanttPageObjectSelectionHandler(IWindow window,
                                               IUIHandler uiHandler,
                                               PageObjectControl pageObjectControl,
                                               PageObjectKey pageObjectKey,
                                               IProjectPipeline projectPipeline,
                                               ISelectionPipeline selectionPipeline,
                                               IHighlightPipeline _highlightPipeline,
                                               IColorSwatchSource colorSource,
                                               IColorSchemeResolver colorSchemeResolver,
                                               IViewModelFactory viewModelFactory)
        {
            _window = window ?? throw new ArgumentNullException(nameof(window));
            _uiHandler = uiHandler ?? throw new ArgumentNullException(nameof(uiHandler));
            _pageObjectControl = pageObjectControl ?? throw new ArgumentNullException(nameof(pageObjectControl));
            _pageObjectKey = pageObjectKey;
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            this._highlightPipeline = _highlightPipeline ?? throw new ArgumentNullException(nameof(_highlightPipeline));
            _colorSource = colorSource ?? throw new ArgumentNullException(nameof(colorSource));
            _colorSchemeResolver = colorSchemeResolver ?? throw new ArgumentNullException(nameof(colorSchemeResolver));
            _viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
        }

        public void OnMouseDown(ModifierKey key, MouseButtonEventArgs e)
        {
            // Only right-button presses are marked handled; left presses keep routing.
            e.Handled = e.ChangedButton == MouseButton.Right;
            var mousePoint = e.GetPosition(_pageObjectControl);
            _mouseDownData = new MouseData(e.Source, mousePoint, key, e.ChangedButton, _pageObjectControl);
        }

        public void OnMouseMove(MouseEventArgs e) => e.Handled = false;

        public void OnMouseUp(MouseButtonEventArgs e)
        {
            // Both conditions must hold: a press was recorded and the pointer stayed within the
            // threshold.
            if (!_mouseDownData.IsEmpty && !IsClickThresholdReached(_mouseDownData, e))
            {
                if (_mouseDownData.MouseButton == MouseButton.Left)
                    OnLeftClick(_mouseDownData);

                else if (_mouseDownData.MouseButton == MouseButton.Right)
                    OnRightClick();
            }

            // Reset whether or not a click fired, so a later mouse-up without a new press is
            // ignored.
            _mouseDownData = MouseData.Empty;
        }

        private bool IsClickThresholdReached(MouseData mouseDownData, MouseEventArgs e)
        {
            if (mouseDownData.IsEmpty)
                return false;

            var delta = e.GetPosition(_pageObjectControl) - mouseDownData.Position;
            // The comparison is inclusive, so a travel of exactly 10 is treated as a drag, not a
            // click.
            return delta.Length >= c_clickThresholdDistance;
        }

        private void OnLeftClick(MouseData mouseData)
        {
            // This snapshot is taken before any push below, so the single-selection check further
            // down sees the selection as it was before the click.
            var lastSelectionResult = _selectionPipeline.LastResult;
            var result = lastSelectionResult.FindPageObjectResult<GanttObjectSelectionResult>(_pageObjectKey);
            // Nothing happens unless this object is part of the last selection result.
            if (result is null)
                return;

            if (_selectionInspector.HasSubSelections(result))
            {
                // Make sure only the whole object is selected
                var process = new SelectOnlyPageObjectProcess(GanttObjectSelection.Create(_pageObjectKey));
                // Pushes a selection holding just this object, dropping its sub-selections.
                _selectionPipeline.Push(process.Resolve(lastSelectionResult));
            }

            // The toolbox opens only when exactly one page object was selected in the snapshot.
            if (lastSelectionResult.PageObjectSelections.Length == 1)
            {
                var pageKey = _window.ActivePageKey;
                // Looks up the active page in the current project and reads its font family
                // source; if either step yields nothing, Unwrap is given the
                // InvalidOperationException to use.
                var fontFamilySource = pageKey.PipeMaybe(x => _projectPipeline.LastResult.Project.FindPage(x))
                                              .PipeMaybe(x => x.Settings.GetFontFamilySource())
                                              .Unwrap(new InvalidOperationException("Cannot find the font family source"));

                var operation = UIFloatingToolboxOperation.Create(
                    new UIOperationContentCreator(() => _viewModelFactory.Create<IGanttObjectToolboxEditorVM>(vm =>
                        vm.Set(_pageObjectKey, _colorSchemeResolver, _colorSource, fontFamilySource)),
                        "EditGanttObject-" + _pageObjectKey.ToString()),
                    FloatingToolboxDefaultPlacement.Create(_pageObjectControl, mouseData.Position));

                _uiHandler.Execute(operation);
            }

            // Highlighting is cleared on every left click that gets past the selection check,
            // whether or not the toolbox opened.
            _highlightPipeline.Push(PageHighlight.Empty);
        }

        private void OnRightClick()
        {
            var result = _selectionPipeline.LastResult;
            // Any existing selection, even one not containing this object, is left unchanged by a
            // right click.
            if (result.PageObjectSelections.Length > 0)
                return;

            var process = new SelectOnlyPageObjectProcess(GanttObjectSelection.Create(_pageObjectKey));
            _selectionPipeline.Push(process.Resolve(result));
        }
    }
}
