/*
 * Turns Excel application events into updates of the owning Application's workbook collection. New
 * or opened workbooks are added, and closing workbooks are removed and disposed. A before/after
 * save pair reports the old and new full names. Listeners are attached once in the constructor and
 * detached at most once by Dispose. Each handler first checks that it runs on the captured
 * dispatcher, then releases the workbook reference Excel passed in unless a new wrapper took it
 * over.
 */
using Dratanor.Library.InteropServices;
using Dratanor.Library.Threading;
using Dratanor.Office;
using System;

namespace Dratanor.Excel
{
    internal sealed partial class ApplicationEventHandler : IDisposable
    {
        private readonly Application _application;
        private readonly Microsoft.Office.Interop.Excel.Application _com_application;
        private readonly DispatcherGuard _dispatcherGuard;
        private bool _isDisposed;
        /// <summary>
        /// Full name recorded before a save so the after-save handler can report the old name
        /// alongside the new one.
        /// </summary>
        private string _lastSaveName;

        internal ApplicationEventHandler(
            Application application,
            Microsoft.Office.Interop.Excel.Application com_application,
            DispatcherGuard dispatcherGuard)
        {
            _com_application = com_application ?? throw new ArgumentNullException(nameof(com_application));
            _application = application ?? throw new ArgumentNullException(nameof(application));
            _dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));

            ListenersAdd();
        }

        private void Application_NewOrOpenWorkbook(Microsoft.Office.Interop.Excel.Workbook com_workbook)
        {
            _dispatcherGuard.CheckDispatcher();

            // Starts false so that a throw from the collection leaves the reference to be released
            // below.
            var isFirstUsage = false;
            try
            {
                // OnWorkbookAddedFromExcel returns true when the new wrapper took over this
                // reference.
                isFirstUsage = _application.Workbooks.OnWorkbookAddedFromExcel(com_workbook, out var _);
            }
            finally
            {
                // Released only when no wrapper keeps it, so a tracked workbook's reference stays
                // alive until its wrapper is disposed.
                if (!isFirstUsage)
                    com_workbook.IfComObjectThenRelease();
            }
        }

        private void Application_WorkbookAfterSave(Microsoft.Office.Interop.Excel.Workbook com_workbook, bool success)
        {
            _dispatcherGuard.CheckDispatcher();

            try
            {
                // A failed save raises nothing and leaves the recorded name in place; the next
                // before-save overwrites it.
                if (!success)
                    return;

                var lastSaveName = _lastSaveName;
                var newSaveName = com_workbook.FullName;

                // Cleared so the recorded name belongs to one save only; an after-save with no
                // recorded name reports null as the old name.
                _lastSaveName = null;

                _application.Workbooks.OnWorkbookSave(lastSaveName, newSaveName);
            }
            finally
            {
                // unconditional, because only one Excel-COM object is created
                com_workbook.IfComObjectThenRelease();
            }
        }

        private void Application_WorkbookBeforeClose(Microsoft.Office.Interop.Excel.Workbook com_workbook, ref bool cancel)
        {
            _dispatcherGuard.CheckDispatcher();

            try
            {
                // Returns null for a workbook the collection never tracked; then only the passed
                // reference is released.
                var workbook = _application.Workbooks.OnWorkbookClosedFromExcel(com_workbook);
                if (workbook == null)
                    return;

                // The collection has already removed this wrapper and raised Removed; disposing it
                // releases the reference the wrapper held.
                workbook.Dispose();
            }
            finally
            {
                // unconditional, because only one Excel-COM object is created
                com_workbook.IfComObjectThenRelease();
            }
        }

        private void Application_WorkbookBeforeSave(Microsoft.Office.Interop.Excel.Workbook com_workbook, bool saveAsUI, ref bool cancel)
        {
            _dispatcherGuard.CheckDispatcher();

            try
            {
                // Only the name is kept; the COM reference itself is released right away.
                _lastSaveName = com_workbook.FullName;
            }
            finally
            {
                // unconditional, because only one Excel-COM object is created
                com_workbook.IfComObjectThenRelease();
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            // Repeated calls return here, so listeners are removed at most once.
            if (_isDisposed) return;

            _isDisposed = true;

            ListenersRemove();
        }
    }
}
