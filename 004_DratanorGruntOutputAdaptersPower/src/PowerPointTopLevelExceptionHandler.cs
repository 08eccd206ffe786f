/*
 * Routes exceptions to the thread that created the handler. There, user-viewable exceptions are
 * optionally logged and then shown as a popup with their message in the first active window, while
 * all other exceptions are only logged. HandleException is the entry point. When it is called from
 * another thread, it queues the work onto that thread instead of running it inline.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public class PowerPointTopLevelExceptionHandler : ITopLevelExceptionHandler
    {
        private readonly Dispatcher _dispatcher;
        private readonly IGlobalUIManager _globalUIManager;

        public PowerPointTopLevelExceptionHandler(IGlobalUIManager globalUIManager)
        {
            _globalUIManager = globalUIManager ?? throw new ArgumentNullException(nameof(globalUIManager));
            // The constructing thread's dispatcher is captured here, so whichever thread builds
            // this handler is the one where every popup and log call runs.
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        private void HandleExceptionCore(Exception exception)
        {
            if (exception is UserViewableException uve)
            {
                // Logging is opt-in per exception, but the popup is shown either way.
                if (uve.LogException)
                {
                    Logger.Log(uve);
                }

                var uiOperation = new PopupWindowUiOperation(() => new UserViewableExceptionView
                {
                    ErrorMessage = uve.Message,
                });

                _globalUIManager.ExecuteOnFirstActiveWindow((uiHandler, _) => uiHandler.Execute(uiOperation));
            }
            else
            {
                Logger.Log(exception);
            }
        }

        public void HandleException(Exception exception)
        {
            exception = exception.Unpack();
            if (_dispatcher.Thread == Thread.CurrentThread)
            {
                HandleExceptionCore(exception);
            }
            else
            {
                // BeginInvoke queues the call and returns at once, so a background caller does not
                // wait for the popup.
                _dispatcher.BeginInvoke(() => HandleExceptionCore(exception));
            }
        }
    }
}
