/*
 * Starts a background STA thread running a WPF dispatcher loop at construction and hands that
 * dispatcher out. If the thread did not report ready within 2000 ms, it hands out an empty Maybe
 * instead. Dispose aborts the thread only when a dispatcher was captured.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public class NonBlockingDispatcher : INonBlockingDispatcher, IDisposable
    {
        private readonly Maybe<Dispatcher> _dispatcher;
        private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;

        public NonBlockingDispatcher(ITopLevelExceptionHandler topLevelExceptionHandler)
        {
            _topLevelExceptionHandler = topLevelExceptionHandler ?? throw new ArgumentNullException("topLevelExceptionHandler");
            _dispatcher = CreateRenderingDispatcher(2000);
        }

        private Maybe<Dispatcher> CreateRenderingDispatcher(int timeoutMs)
        {
            AutoResetEvent dispatcherReadyEvent = new AutoResetEvent(false);
            Dispatcher capturedDispatcher = null;
            Thread renderingThread = new Thread(() =>
            {
                try
                {
                    // The dispatcher is captured before the event is set, so the waiting
                    // constructor thread sees it once WaitOne returns true.
                    capturedDispatcher = Dispatcher.CurrentDispatcher;
                    dispatcherReadyEvent.Set();
                    Dispatcher.Run();
                }
                catch (Exception ex)
                {
                    // An exception escaping the loop goes to the top-level handler, after which
                    // the thread ends and the captured dispatcher no longer runs work.
                    _topLevelExceptionHandler.HandleException(ex);
                }
            });
            renderingThread.SetApartmentState(ApartmentState.STA);
            renderingThread.Name = "CustomRenderingThread";
            // As a background thread it does not keep the process alive at shutdown.
            renderingThread.IsBackground = true;
            renderingThread.Start();
            if (dispatcherReadyEvent.WaitOne(timeoutMs))
                return (Maybe<Dispatcher>) capturedDispatcher;
            Logger.Log("Custom rendering dispatcher failed", "The dispatcher ready event was never received. Skipping custom rendering dispatcher.");
            return Maybe<Dispatcher>.Empty;
        }

        public void Dispose()
        {
            if (!_dispatcher.HasValue)
                return;
            _dispatcher.Value.Thread.Abort();
        }

        public Maybe<Dispatcher> GetDispatcher()
        {
            return _dispatcher;
        }
    }
}
