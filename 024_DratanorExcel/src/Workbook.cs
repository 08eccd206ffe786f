/*
 * Wraps one Excel workbook COM reference, which it owns and releases on Dispose. Its public
 * members check the shared dispatcher before touching COM. The collection matches incoming Excel
 * workbooks to these wrappers by reference identity.
 */
namespace Dratanor.Excel
{
    using Dratanor.Library.InteropServices;
    using Dratanor.Library.Threading;
    using Dratanor.Office;
    using System;

    internal sealed class Workbook : IWorkbook
    {
        private readonly Microsoft.Office.Interop.Excel.Workbook _com_workbook;
        private readonly DispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Workbook(
            Microsoft.Office.Interop.Excel.Workbook com_workbook,
            DispatcherGuard dispatcherGuard)
        {
            _com_workbook = com_workbook ?? throw new ArgumentNullException(nameof(com_workbook));
            _dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
        }
        public string FullName { get { _dispatcherGuard.CheckDispatcher(); return _com_workbook.FullName; } }
        /// <summary>
        /// Reports true in every case after the dispatcher check.
        /// </summary>
        public bool HasWindows { get { _dispatcherGuard.CheckDispatcher(); return true; } }
        internal Microsoft.Office.Interop.Excel.Workbook UnsafeCom => _com_workbook;

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            // Only the first call releases the reference; later calls return here.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _com_workbook.IfComObjectThenRelease();
        }

        internal string GetActiveWorksheetName()
        {
            var sheet = _com_workbook.ActiveSheet;
            try
            {
                // The active sheet may be another sheet kind, such as a chart, in which case a
                // ResolutionException is thrown; the sheet reference is released in every case.
                return (sheet is Microsoft.Office.Interop.Excel.Worksheet worksheeet)
                    ? worksheeet.Name
                    : throw new ResolutionException("Failed to get active worksheet.");
            }
            finally
            {
                Marshal.IfComObjectThenRelease(sheet);
            }
        }

        internal bool IsComEquivalent(Microsoft.Office.Interop.Excel.Workbook com_workbook)
        {
            // Matches only when the very same runtime wrapper object is passed, not merely the
            // same workbook reached through another reference.
            return ReferenceEquals(_com_workbook, com_workbook);
        }
    }
}
