/*
 * Turns clipboard changes into a hot observable of ClipboardEvent. Nothing happens until Connect
 * is called: that creates one message-only window, registers it as a clipboard format listener and
 * pushes an event for each clipboard update message. Disposing the connection unregisters and
 * destroys the window. Publish shares that single window among all subscribers, and anyone who
 * subscribes before Connect receives events only after it.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    /// <summary>
    /// Listens to the Windows clipboard through a message-only window registered as a clipboard
    /// format listener; the window lives while the observable is connected.
    /// </summary>
    public sealed class ClipboardHookObservable : IClipboardHookObservable
    {
        private const int c_messageOnlyParent = -3;
        private const int c_clipboardUpdate = 0x031D;

        private readonly IConnectableObservable<ClipboardEvent> _events;

        public ClipboardHookObservable()
        {
            // This factory runs once per Connect, not per Subscribe, because of the Publish below.
            _events = Observable.Create<ClipboardEvent>(observer =>
            {
                var window = new HwndSource(new HwndSourceParameters("ClipboardHook") { ParentWindow = new IntPtr(c_messageOnlyParent) });
                window.AddHook((IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled) =>
                {
                    if (message == c_clipboardUpdate)
                    {
                        observer.OnNext(new ClipboardEvent());
                    }
                    // Returning zero and leaving handled false lets the message continue to any
                    // other processing.
                    return IntPtr.Zero;
                });
                AddClipboardFormatListener(window.Handle);

                return Disposable.Create(() =>
                {
                    // The listener is removed while the handle is still valid, and only then is
                    // the window disposed.
                    RemoveClipboardFormatListener(window.Handle);
                    window.Dispose();
                });
            }).Publish();
        }

        public IDisposable Connect() => _events.Connect();

        public IDisposable Subscribe(IObserver<ClipboardEvent> observer) => _events.Subscribe(observer);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RemoveClipboardFormatListener(IntPtr hwnd);
    }
}
