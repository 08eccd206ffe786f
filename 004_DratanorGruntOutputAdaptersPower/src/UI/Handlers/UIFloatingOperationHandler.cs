/*
 * Shows floating editors and dialogs for one document window and tracks the non-modal editors by
 * transformed identity. Opening an editor first closes any tracked editor with the same id, so
 * each id has at most one window. Dialogs are shown modally, disposed afterwards and never
 * tracked. A request to close unpinned windows closes every tracked window whose state at opening
 * was not pinned. A window that closes by itself drops its own entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Behavior.Operations;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Windows;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.UI.WindowOverlay;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Handlers
{
    /// <summary>
    /// Opens the floating editors of one window, owned by its overlay, and closes the unpinned ones
    /// on request. A floating editor replaces the open one of the same (transformed) identity;
    /// dialogs are modal; an editor placed by the mouse context opens at the mouse.
    /// </summary>
    public sealed class UIFloatingOperationHandler : IUIOperationHandler<UIFloatingOperation>, IUIOperationHandler<CloseUnpinnedFloatingWindowsUiOperation>
    {
        private readonly IUiOperationIdTransformer _idTransformer;
        /// <summary>
        /// Holds only non-modal windows, keyed by transformed id; the state recorded is the one the
        /// window opened with.
        /// </summary>
        private readonly Dictionary<string, (ContainerWindow Window, PinnableState State)> _openWindows = new Dictionary<string, (ContainerWindow, PinnableState)>();
        private readonly IOverlay _overlay;

        public UIFloatingOperationHandler(IOverlay overlay, IDocumentWindow documentWindow, IKeyHandler keyHandler, IVisualStateInfluencer visualStateInfluencer, IUiOperationIdTransformer idTransformer)
        {
            _overlay = overlay ?? throw new ArgumentNullException(nameof(overlay));
            if (documentWindow == null) throw new ArgumentNullException(nameof(documentWindow));
            if (keyHandler == null) throw new ArgumentNullException(nameof(keyHandler));
            if (visualStateInfluencer == null) throw new ArgumentNullException(nameof(visualStateInfluencer));
            _idTransformer = idTransformer ?? throw new ArgumentNullException(nameof(idTransformer));
        }

        public void Handle(UIFloatingOperation operation)
        {
            var (viewable, identity) = operation.ContentCreator.CreateViewable();
            // The transformed id is the key, while the window itself receives the raw identity.
            var id = _idTransformer.Transform(identity);
            // Close affects only tracked windows, so an open dialog with the same id is not
            // touched.
            Close(id);

            var window = new ContainerWindow(viewable, identity);
            _overlay.SetAsOwner(window);
            if (operation.Context is FloatingEditorPositionContext)
            {
                // Editors opened with a mouse position context start at the cursor; all others
                // keep the window's default startup location.
                var mouse = System.Windows.Forms.Control.MousePosition;
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = mouse.X;
                window.Top = mouse.Y;
            }

            if (operation.Kind == FloatingContextKind.Dialog)
            {
                // A dialog blocks until closed and is disposed right after, so it never enters the
                // dictionary.
                using (window)
                    window.ShowDialog();
                return;
            }

            _openWindows[id] = (window, operation.State);
            window.Closed += (sender, e) =>
            {
                // The entry is removed only if it still holds this window, so a replaced window
                // closing late cannot remove its successor.
                if (_openWindows.TryGetValue(id, out var open) && open.Window == window)
                    _openWindows.Remove(id);
            };
            window.Show();
        }

        /// <summary>
        /// Only editors that opened pinned stay.
        /// </summary>
        public void Handle(CloseUnpinnedFloatingWindowsUiOperation operation)
        {
            // ToList takes a snapshot of the ids because Close removes entries while this loop
            // runs.
            foreach (var id in _openWindows.Where(x => x.Value.State != PinnableState.AvailablePinned).Select(x => x.Key).ToList())
                Close(id);
        }

        void IUIOperationHandler.Handle(IUIOperation uiOperation)
        {
            if (uiOperation is CloseUnpinnedFloatingWindowsUiOperation close)
                Handle(close);
            else
                Handle((UIFloatingOperation)uiOperation);
        }

        private void Close(string id)
        {
            if (_openWindows.TryGetValue(id, out var open))
            {
                // The entry is removed before disposal, so the Closed handler, if raised, finds
                // nothing left to remove.
                _openWindows.Remove(id);
                open.Window.Dispose();
            }
        }
    }
}
