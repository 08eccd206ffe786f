/*
 * Keeps at most one open popup per transformed toolbox id, in a dictionary that every path shares.
 * Showing a toolbox first closes any entry under its id, then stores and opens the new popup. Each
 * popup's Closed handler drops its own entry and disposes its view model, however it closed.
 * Escape and the close operation both go through CloseAll, which closes each entry through Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Input;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Behavior.Operations;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.Windows;
using Dratanor.UI.WpfControls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    /// <summary>
    /// Opens floating toolboxes as popups placed by their placement, each view model shown in its
    /// view as a popup window finds it (<see cref="PopUpWindow"/>: ViewModels.ToolboxEdits.ChartObjectToolboxEditorVM
    /// through Views.ToolboxEdits.ChartObjectToolboxEditorView); a toolbox replaces the open one of the same
    /// (transformed) identity. Toolboxes cannot be pinned: a click outside one closes it, Escape and
    /// the close request close them all.
    /// </summary>
    public sealed class UIFloatingToolboxOperationHandler : IUIOperationHandler<UIFloatingToolboxOperation>, IUIOperationHandler<CloseUnpinnedFloatingToolboxUiOperation>
    {
        /// <summary>
        /// The only hotkey the handler reacts to: Escape with no modifier key.
        /// </summary>
        private static readonly Hotkey s_close = new Hotkey(ModifierKey.None, Key.Escape);

        private readonly IUiOperationIdTransformer _idTransformer;
        /// <summary>
        /// Open popups by transformed id; an entry is removed before its popup is told to close.
        /// </summary>
        private readonly Dictionary<string, AutoClosePopup> _openToolboxes = new Dictionary<string, AutoClosePopup>();

        public UIFloatingToolboxOperationHandler(IWindowsNativeService windowsNativeService, IUiOperationIdTransformer idTransformer, IHotkeyListener hotkeyListener)
        {
            if (windowsNativeService == null) throw new ArgumentNullException(nameof(windowsNativeService));
            _idTransformer = idTransformer ?? throw new ArgumentNullException(nameof(idTransformer));
            if (hotkeyListener == null) throw new ArgumentNullException(nameof(hotkeyListener));

            // Weak: the listener outlives the window whose operation table holds this handler.
            hotkeyListener.HotkeyPressed.Add(OnHotkeyPressed, true);
        }

        public void Handle(UIFloatingToolboxOperation operation)
        {
            var (viewable, identity) = operation.ContentCreator.CreateViewable();
            var id = _idTransformer.Transform(identity);
            // An open toolbox with the same id is closed and removed before the new one is stored
            // under that id.
            Close(id);

            var content = new ContentControl { Content = viewable, ContentTemplateSelector = ViewTemplateSelector.Instance };
            var popup = new AutoClosePopup { Child = content };
            operation.Placement.SetPlacement(popup);
            popup.Closed += (sender, e) =>
            {
                // Checks that the entry is still this popup, so a replaced popup whose Closed
                // comes late cannot remove the newer popup stored under the same id.
                if (_openToolboxes.TryGetValue(id, out var open) && open == popup)
                    _openToolboxes.Remove(id);
                (viewable as IDisposable)?.Dispose();
            };
            _openToolboxes[id] = popup;
            popup.IsOpen = true;
        }

        public void Handle(CloseUnpinnedFloatingToolboxUiOperation operation)
        {
            CloseAll();
        }

        /// <summary>
        /// Callers that hold only the non-generic interface land here: the close operation is
        /// routed by its type, and any other operation is cast to a toolbox operation.
        /// </summary>
        void IUIOperationHandler.Handle(IUIOperation uiOperation)
        {
            if (uiOperation is CloseUnpinnedFloatingToolboxUiOperation close)
                Handle(close);
            else
                Handle((UIFloatingToolboxOperation)uiOperation);
        }

        private void OnHotkeyPressed(IHotkeyListener sender, HotkeyPressedEventArgs e)
        {
            // Escape stays unhandled when nothing is open, so it reaches other listeners.
            if (e.Hotkey != s_close || _openToolboxes.Count == 0)
                return;

            CloseAll();
            e.SetHandled();
        }

        private void CloseAll()
        {
            // The keys are copied first because Close removes entries while the loop runs.
            foreach (var id in _openToolboxes.Keys.ToList())
                Close(id);
        }

        private void Close(string id)
        {
            if (_openToolboxes.TryGetValue(id, out var popup))
            {
                // Because the entry is removed before closing, the Closed handler finds no entry
                // and only disposes the view model.
                _openToolboxes.Remove(id);
                popup.IsOpen = false;
            }
        }
    }
}
