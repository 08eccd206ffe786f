/*
 * Exposes mouse and window events from the host application's Win32 API object and keeps following
 * that object when it is replaced. Window queries and focus changes go straight to the static
 * Win32 helpers.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.ManagedWin32;
using Dratanor.Office.Augmentation.Services;
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using Win32 = Dratanor.ManagedWin32.Win32;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public class WindowsNativeService : IWindowsNativeService
    {
        private readonly IApplication _application;

        public WindowsNativeService(IApplication application)
        {
            _application = application;
        }

        /// <summary>
        /// Each read builds a new observable chain, so two reads give independent subscriptions.
        /// </summary>
        public IObservable<IMouseEvent> MouseEvents => MouseEventObservable();
        public IObservable<IWindowEvent> WindowEvents => WindowEventObservable();

        private IObservable<IMouseEvent> MouseEventObservable()
        {
            // Switch keeps only the newest API object's mouse stream and unsubscribes from the
            // previous one when a new object arrives.
            return Win32Observable()
                .Select(x => x.MouseEvents)
                .Switch();
        }

        private IObservable<IWin32Api> Win32Observable()
        {
            // Emits the current Win32Api first, reads it again after each Started notification and
            // passes values through ExceptNulls. The StartWith argument is read when the chain is
            // built at property access, not at subscription.
            return _application.Started
                .From()
                .Select(_ => _application.Win32Api)
                .StartWith(_application.Win32Api)
                .ExceptNulls();
        }
        private IObservable<IWindowEvent> WindowEventObservable()
        {
            return Win32Observable()
                .Select(x => x.WindowEvents)
                .Switch();
        }

        public IntPtr GetActiveWindow()
        {
            return Win32.GetActiveWindow();
        }

        public string GetWindowTitle(IntPtr hwnd)
        {
            return Win32.GetWindowTitle(hwnd);
        }

        public void SetFocus(IntPtr hwnd)
        {
            Win32.SetFocus(hwnd);
        }
    }
}
