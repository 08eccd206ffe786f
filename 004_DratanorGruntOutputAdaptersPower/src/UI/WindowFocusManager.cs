using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Dratanor.ManagedWin32;
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.UI.WindowOverlay;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// Keeps the keyboard with the document window: when the overlay laid over it is activated, as
    /// a click on it does, the focus goes back to the document window.
    /// </summary>
    public sealed class WindowFocusManager : IDisposable
    {
        private readonly IDisposable _subscription;

        public WindowFocusManager(IDocumentWindow documentWindow, IOverlay overlay, IWindowsNativeService windowsNativeService, IScheduler scheduler)
        {
            if (documentWindow == null) throw new ArgumentNullException(nameof(documentWindow));
            if (overlay == null) throw new ArgumentNullException(nameof(overlay));
            if (windowsNativeService == null) throw new ArgumentNullException(nameof(windowsNativeService));

            // The focus is handed back after the activation has run its course, on the scheduler.
            _subscription = windowsNativeService.WindowEvents
                .Where(x => x.Hwnd == overlay.Handle && x.Message == Win32.WM.ACTIVATE && x.WParam != IntPtr.Zero)
                .ObserveOn(scheduler)
                .Subscribe(_ => windowsNativeService.SetFocus(documentWindow.Handle));
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
