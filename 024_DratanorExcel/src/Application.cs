/*
 * Wraps one Excel COM application object. The constructor captures the current dispatcher and
 * loads the workbooks already open into a WorkbookCollection. It then attaches an event handler
 * that keeps that collection in step with Excel. Disposal must run on the captured dispatcher: it
 * releases the workbook wrappers first, then shuts down, which detaches events and releases the
 * application object.
 */
using Dratanor.Library;
using Dratanor.Library.InteropServices;
using Dratanor.Library.Threading;
using Dratanor.Office;
using Microsoft.Office.Interop.Excel;
using System;

namespace Dratanor.Excel
{
    internal sealed class Application : IApplication, IDisposable
    {
        private readonly Microsoft.Office.Interop.Excel.Application _com_application;
        private readonly DispatcherGuard _dispatcherGuard;
        private readonly ApplicationEventHandler _eventHandler;
        private readonly InterlockedBoolean _isShutdown = new InterlockedBoolean(false);
        private readonly WorkbookCollection _workbooks;

        internal Application(Microsoft.Office.Interop.Excel.Application com_application)
        {
            _com_application = com_application ?? throw new ArgumentNullException(nameof(com_application));
            // Construction must happen on the dispatcher thread that will later receive Excel's
            // events, since every guarded call is checked against it.
            _dispatcherGuard = DispatcherGuard.FromCurrentDispatcher();
            _workbooks = new WorkbookCollection(_com_application, _dispatcherGuard);
            _eventHandler = new ApplicationEventHandler(
                this,
                _com_application,
                _dispatcherGuard);
        }

        IWorkbookCollection IApplication.Workbooks => _workbooks;
        /// <summary>
        /// Excel reports zero when no cut or copy is pending.
        /// </summary>
        public bool InCutOrCopyMode => _com_application.CutCopyMode != 0;
        public Microsoft.Office.Interop.Excel.Application UnsafeCom => _com_application;
        internal WorkbookCollection Workbooks => _workbooks;

        void IDisposable.Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            _workbooks.Dispose();
            Shutdown();
        }

        internal void Shutdown()
        {
            // Returns early once the flag is already set, so a repeated Shutdown neither detaches
            // events nor releases the COM object twice.
            if (_isShutdown.CompareExchangeTo(true)) return;

            _eventHandler.Dispose();
            _com_application.IfComObjectThenRelease();
        }
    }
}
