/*
 * Reports as an observable whether any of the session's bound document windows is active. The
 * stream starts with the current state, then follows native window activation events. False values
 * are delayed by one second on the injected scheduler, and repeated values are suppressed.
 */
#region Using Directives

using System;
using System.Linq;
using Dratanor.Library.Extensions;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Dratanor.ManagedWin32;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.UI.Services;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

#endregion

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.DataConnections
{
    public sealed class SessionAnyWindowAutoFetchGateway : IAutoFetchGateway
    {
        #region Fields

        private readonly IScheduler _scheduler;
        private readonly IWindowBinderManager _windowBinderManager;
        private readonly IWindowsNativeService _windowsNativeService;

        #endregion

        #region Constructors

        public SessionAnyWindowAutoFetchGateway(
            IWindowsNativeService windowsNativeService,
            IWindowBinderManager windowBinderManager,
            IScheduler scheduler)
        {
            this._windowsNativeService = windowsNativeService;
            this._windowBinderManager = windowBinderManager;
            this._scheduler = scheduler;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Compares the native active window handle with each binder's application window handle;
        /// binders without an application window never match.
        /// </summary>
        private bool IsAnyWindowActive()
        {
            var hwnd = this._windowsNativeService.GetActiveWindow();
            return this._windowBinderManager.WindowBinders.Any(x => x.DocumentWindow.ApplicationWindow?.Handle == hwnd);
        }

        
        public IObservable<bool> OpenChanged()
        {
            var activateChanged = this._windowsNativeService.WindowEvents.Activate();
            
            // Any event type other than Inactivate counts as active. StartWith's value is computed
            // when OpenChanged is called, not on subscription. Only false values go through the
            // one-second delay. DistinctUntilChanged then drops values equal to the previous one,
            // so true, true, false yields true, false.
            return activateChanged
                .Select(x => x.Type != WindowActivateEventType.Inactivate)
                .StartWith(IsAnyWindowActive())
                .DelayWhen(TimeSpan.FromMilliseconds(1000), x => x == false, this._scheduler)
                .DistinctUntilChanged();
        }

        #endregion

        #region Properties

        #endregion
    }
}
