/*
 * Turns native WM_SETFOCUS messages into one shared stream of focus-change events. For each newly
 * focused window handle it builds an inner stream: a WPF-hosted window whose root is a
 * FrameworkElement reports its current keyboard-focused element and then every later
 * GotKeyboardFocus inside it, while any other window yields a single event with no element. Switch
 * keeps only the newest window's inner stream, which removes the handler from the previous root.
 * Publish and RefCount let all subscribers share one pipeline, which starts with the first
 * subscriber and is torn down after the last one leaves.
 */
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.UI.WindowOverlay;
using Dratanor.Logging;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Library.Extensions;
using System.Reactive.Linq;
using System.Reactive;
using Dratanor.ManagedWin32;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    public class FocusDetectorService : IFocusDetectorService
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly IObservable<FocusChangeEvent> _focusChangeObservable;
        private readonly IOverlay _overlay;
        private readonly IWindowsNativeService _windowsNativeService;

        public FocusDetectorService(IDocumentWindow documentWindow, IOverlay overlay, IWindowsNativeService windowsNativeService)
        {
            _overlay = overlay;
            _documentWindow = documentWindow;
            _windowsNativeService = windowsNativeService;

            // Each focus message replaces the previous window's keyboard tracking.
            _focusChangeObservable = _windowsNativeService.WindowEvents
                .Where(x => x.Message == Win32.WM.WM_SETFOCUS)
                .Select(x => x.Hwnd)
                .Select(OnWindowsNativeFocusChangedEvent)
                .Switch()
                .Publish()
                .RefCount();
        }

        public IObservable<FocusChangeEvent> FocusChangedEvents => _focusChangeObservable;

        private IObservable<FocusChangeEvent> OnWindowsNativeFocusChangedEvent(IntPtr hwnd)
        {
            FrameworkElement frameworkElement;

            HwndSource hwnds = HwndSource.FromHwnd(hwnd);

            // This is computed once per focus message, so later keyboard moves within the same
            // window reuse the same flag and FocusedWindow instance.
            bool overlayHasFocus = hwnd == _overlay.Handle;

            var focusedWindow = new FocusedWindow(hwnd, _documentWindow.Handle, _overlay.Handle, _windowsNativeService);

            if (hwnds != null)
            {
                Visual v = hwnds.RootVisual;
                frameworkElement = v as FrameworkElement;
                if (frameworkElement != null)
                {
                    // StartWith emits the element that already has focus right away, so a window
                    // switch produces an event even before keyboard focus moves inside it.
                    return Observable.FromEventPattern<KeyboardFocusChangedEventHandler, KeyboardFocusChangedEventArgs>(e => { frameworkElement.GotKeyboardFocus += e; }, e => { frameworkElement.GotKeyboardFocus -= e; })
                        .Select(x => x.EventArgs.NewFocus)
                        .StartWith(Keyboard.FocusedElement)
                        .Select(x => new FocusChangeEvent(focusedWindow, x as DependencyObject, overlayHasFocus));
                }
            }

            // Reached when the handle is not hosted by WPF (FromHwnd gave null) or its root visual
            // is not a FrameworkElement.
            return Observable.Return(new FocusChangeEvent(focusedWindow, null, overlayHasFocus));
        }
    }
}
