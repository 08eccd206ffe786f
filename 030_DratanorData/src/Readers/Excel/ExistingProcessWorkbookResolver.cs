/*
 * Rents workbooks that are already open in running Excel processes and hands every other case to a
 * fallback resolver. For each process named EXCEL it takes the main window, searches its children
 * for one of class EXCEL7, and asks that window for its accessible object. It then casts that
 * object to an interop Window to reach the Application. Rent walks each application's Workbooks
 * collection and returns the first workbook whose FullName the path matches; GetOpenWorkbooks
 * instead lists every open workbook with its path and visibility. COM objects are released in
 * finally blocks, except the workbook handed out, which its wrapper owns until Return.
 */
namespace Dratanor.Data.Readers.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Text;

    using Dratanor.Data.Primitives;
    using Dratanor.Office.InteropServices;
    using Dratanor.Library.Serializable.Storage;
    using Dratanor.ManagedWin32;

    using Marshal = Dratanor.Office.InteropServices.Marshal;

    /// <summary>
    /// This implementation of <see cref="WorkbookResolver"/> attempts to resolve the given workbook path
    /// from the processes currently running on this machine. If unable to resolve from inspection of the live
    /// processes, the "fallback resolver" is used to try to resolve the workbook.
    /// </summary>
    public sealed class ExistingProcessWorkbookResolver : WorkbookResolver, IOpenWorkbookResolver
    {
        /// <summary>
        /// The object id (OBJID_NATIVEOM) passed to GetAccessibleObjectFromWindow. See
        ///     GetAccessibleObjectFromWindow:  https://msdn.microsoft.com/en-us/library/windows/desktop/dd319079(v=vs.85).aspx
        ///     OBJID_NATIVEOM:                 https://msdn.microsoft.com/en-us/library/windows/desktop/dd374435(v=vs.85).aspx
        /// </summary>
        private const uint c_dwobjectid = 0xFFFFFFF0;

        /// <summary>
        /// Process name passed to Process.GetProcessesByName, which expects the name without the
        /// .exe extension.
        /// </summary>
        private const string c_processNameExcel = "EXCEL";

        /// <summary>
        /// Window class that FindChildWindowPredicate compares against; the child window with this
        /// class is the one asked for the Excel object model.
        /// </summary>
        private const string c_windowClassExcel = "EXCEL7";

        /// <summary>
        /// The interface id (IDispatch) requested from the accessible object of the window.
        /// </summary>
        private static readonly Guid s_rrid = new Guid("{00020400-0000-0000-C000-000000000046}");

        /// <summary>
        /// The fallback is used when this resolver attempts to find the file and is unable to do so,
        /// or when the caller requests an interaction other than the default one.
        /// </summary>
        private readonly WorkbookResolver _fallbackResolver;

        /// <summary>
        /// Turns a workbook's FullName into the file path stored in each listed Workbook.
        /// </summary>
        private readonly IFileService _fileService;

        /// <summary>
        /// Both dependencies are required; a null for either throws ArgumentNullException.
        /// </summary>
        public ExistingProcessWorkbookResolver(WorkbookResolver fallbackResolver, IFileService fileService)
        {
            _fallbackResolver = fallbackResolver ?? throw new ArgumentNullException(nameof(fallbackResolver));
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
        }

        /// <summary>
        /// Adds one Workbook entry per workbook of the given application to the caller's list,
        /// after any entries already there. The Workbooks collection and each Workbook COM object
        /// are released in finally blocks, so an exception from one workbook still releases what
        /// was taken before it propagates to GetOpenWorkbooks.
        /// </summary>
        private void AppendWorkbooksFromApplication(
            Microsoft.Office.Interop.Excel.Application com_application,
            List<Workbook> workbooks)
        {
            Microsoft.Office.Interop.Excel.Workbooks com_workbooks = null;

            try
            {
                com_workbooks = com_application.Workbooks;
                int count = com_workbooks.Count;

                // Excel collections are indexed from 1, so the loop runs from 1 to Count; with
                // Count 3 it reads items 1, 2 and 3.
                for (int i = 1; i <= count; i++)
                {
                    Microsoft.Office.Interop.Excel.Workbook com_workbook = null;

                    try
                    {
                        com_workbook = com_workbooks[i];
                        string fullName = com_workbook.FullName;
                        bool hasWindow = HasWindow(com_workbook);
                        // Visibility is computed while the COM workbook is still held, because
                        // HasWindow needs the live object.
                        var workbook = new Workbook(_fileService.GetFilePath(fullName), hasWindow);
                        workbooks.Add(workbook);
                    }
                    finally
                    {
                        Marshal.IfComObjectThenRelease(com_workbook);
                    }
                }
            }
            finally
            {
                Marshal.IfComObjectThenRelease(com_workbooks);
            }
        }

        /// <summary>
        /// Child-window callback for Win32.TryFindChildWindow. When the child's class name is
        /// EXCEL7, it stores the handle in lParam and returns false. For any other class, or one it
        /// cannot read, it returns true.
        /// </summary>
        private static bool FindChildWindowPredicate(IntPtr hwndChild, ref IntPtr lParam)
        {
            var sb = new StringBuilder(128);

            // GetClassName returns 0 on failure; such a window is skipped instead of being
            // compared.
            if (Win32.GetClassName(hwndChild, sb, nMaxCount: 128) != 0)
            {
                if (sb.ToString() == c_windowClassExcel)
                {
                    lParam = hwndChild;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Asks the window for its native object model through the IDispatch interface and returns
        /// the owning Application. A non-zero return code or a null object gives
        /// ExcelResolutionException. An object that is not an interop Window gives
        /// InteropInterfaceMismatchException.
        /// </summary>
        private static Microsoft.Office.Interop.Excel.Application GetApplicationFromWindowHandle(IntPtr windowHandle)
        {
            var iid = s_rrid;
            object result = null;
            int hr = Win32.GetAccessibleObjectFromWindow(
                  hwnd: windowHandle,
              dwObjID: c_dwobjectid,
                refiid: ref iid,
            ppvObject: ref result);

            try
            {
                // The return code is checked before the object, and its value is put into the
                // message.
                if (hr != 0)
                {
                    throw new ExcelResolutionException(
                        string.Format(
                            "The call to {0} failed with the return code: [{1}]",
                            nameof(Win32.GetAccessibleObjectFromWindow),
                            hr));
                }

                if (result == null)
                {
                    throw new ExcelResolutionException(
                        string.Format(
                            "Could not find a window from the handle [{0}]",
                            windowHandle));
                }

                // Only the Application is returned; the Window object that led to it is released
                // in the finally below.
                return ((Microsoft.Office.Interop.Excel.Window)result).Application;
            }
            catch (System.InvalidCastException)
            {
                // A failed cast means the object behind the window does not implement the interop
                // Window interface this code uses.
                throw new InteropInterfaceMismatchException();
            }
            finally
            {
                // Runs on success and on every failure path, so the accessible object is not kept
                // past this method.
                Marshal.IfComObjectThenRelease(result);
            }
        }

        /// <summary>
        /// Returns true as soon as any window of the workbook is visible. A workbook with no
        /// windows, or with only hidden ones, gives false.
        /// </summary>
        private static bool HasWindow(Microsoft.Office.Interop.Excel.Workbook workbook)
        {
            Microsoft.Office.Interop.Excel.Windows com_windows = null;

            try
            {
                com_windows = workbook.Windows;
                int count = com_windows.Count;

                for (int i = 1; i <= count; i++)
                {
                    Microsoft.Office.Interop.Excel.Window com_window = null;

                    try
                    {
                        com_window = com_windows[i];
                        if (com_window.Visible)
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        // Also runs on the early return, so the visible window that was found is
                        // released too.
                        Marshal.IfComObjectThenRelease(com_window);
                    }
                }

                return false;
            }
            finally
            {
                Marshal.IfComObjectThenRelease(com_windows);
            }
        }

        /// <summary>
        /// Matching is left to WorkbookPath.Matches, which receives the workbook's FullName.
        /// </summary>
        private bool IsMatchingWorkbook(Microsoft.Office.Interop.Excel.Workbook com_candidateWorkbook, WorkbookPath path)
        {
            string fullName = com_candidateWorkbook.FullName;
            return path.Matches(fullName);
        }

        /// <summary>
        /// Returns the first workbook of the application whose FullName the path matches. On
        /// success the caller owns the returned COM object and must release it. Every rejected
        /// candidate and the Workbooks collection are released here.
        /// </summary>
        private bool TryFindWorkbookFromApplication(
            Microsoft.Office.Interop.Excel.Application com_application,
            WorkbookPath path,
            out Microsoft.Office.Interop.Excel.Workbook com_workbook)
        {
            Microsoft.Office.Interop.Excel.Workbooks com_workbooks = com_application.Workbooks;

            try
            {
                int count = com_workbooks.Count;
                // Reset before the loop so the finally below can tell a chosen candidate from a
                // rejected one.
                com_workbook = null;

                for (int i = 1; i <= count; i++)
                {
                    Microsoft.Office.Interop.Excel.Workbook com_candidateWorkbook = com_workbooks[i];

                    try
                    {
                        if (IsMatchingWorkbook(com_candidateWorkbook, path))
                        {
                            com_workbook = com_candidateWorkbook;
                            return true;
                        }
                    }
                    finally
                    {
                        // A candidate is released unless it was just chosen. If IsMatchingWorkbook
                        // throws, com_workbook is still null, so the candidate is released before
                        // the exception leaves.
                        if (com_workbook == null)
                        {
                            Marshal.ReleaseComObject(com_candidateWorkbook);
                        }
                    }
                }

                return false;
            }
            finally
            {
                Marshal.ReleaseComObject(com_workbooks);
            }
        }

        /// <summary>
        /// Scans the running EXCEL processes in the order returned and stops at the first
        /// application that holds a matching workbook. Processes with no main window or no EXCEL7
        /// child are skipped, but an exception from GetApplicationFromWindowHandle propagates.
        /// </summary>
        private bool TryFindWorkbookFromOpenProcess(WorkbookPath path, out Microsoft.Office.Interop.Excel.Workbook com_workbook)
        {
            foreach (Process process in Process.GetProcessesByName(c_processNameExcel))
            {
                if (TryGetApplication(process, out Microsoft.Office.Interop.Excel.Application com_application))
                {
                    try
                    {
                        if (TryFindWorkbookFromApplication(com_application, path, out com_workbook))
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        // The Application is released even when a workbook is returned, because
                        // the returned workbook is a separate COM reference owned by the caller.
                        Marshal.ReleaseComObject(com_application);
                    }
                }
            }

            // Reached when no process matched, including when no EXCEL process is running.
            com_workbook = null;
            return false;
        }

        /// <inheritdoc/>
        public ImmutableArray<Workbook> GetOpenWorkbooks()
        {
            // Lists every workbook of every EXCEL process that exposes an application; with no
            // such process the result is empty.
            Process[] processes = Process.GetProcessesByName(c_processNameExcel);
            // Two entries per process is only a starting capacity; the list grows as needed.
            var workbooks = new List<Workbook>(capacity: processes.Length * 2);

            foreach (Process p in processes)
            {
                Microsoft.Office.Interop.Excel.Application applicationBeingConsidered = null;

                try
                {
                    if (TryGetApplication(p, out applicationBeingConsidered))
                    {
                        AppendWorkbooksFromApplication(applicationBeingConsidered, workbooks);
                    }
                }
                finally
                {
                    // Released whether or not AppendWorkbooksFromApplication throws; the variable
                    // is null when TryGetApplication returned false.
                    Marshal.IfComObjectThenRelease(applicationBeingConsidered);
                }
            }

            return workbooks.ToImmutableArray();
        }

        /// <inheritdoc/>
        public override IRentedWorkbook Rent(WorkbookPath path, WorkbookInteraction interaction)
        {
            Microsoft.Office.Interop.Excel.Workbook com_workbook;

            // Only a plain read request (Read) is looked up in running processes. Any other
            // interaction goes straight to the fallback, as does a workbook that is not found.
            if (interaction == WorkbookInteraction.Read)
            {
                // A found workbook is wrapped in this class's RentedWorkbook so that Return can
                // recognise it and release it here.
                if (TryFindWorkbookFromOpenProcess(path, out com_workbook))
                {
                    return new RentedWorkbook(com_workbook);
                }
            }

            // Also reached for Read when no running process holds the workbook, so the fallback
            // decides how to open it.
            return _fallbackResolver.Rent(path, interaction);
        }

        /// <inheritdoc/>
        public override void Return(IRentedWorkbook workbook)
        {
            if (workbook == null)
            {
                throw new ArgumentNullException(nameof(workbook));
            }

            // Workbooks rented by this class are released directly; any other type came from the
            // fallback in Rent and is returned to it.
            if (workbook is RentedWorkbook rw)
            {
                rw.Release();
            }
            else
            {
                _fallbackResolver.Return(workbook);
            }
        }

        /// <summary>
        /// Reaches the Excel Application behind a process in three steps: its main window, then the
        /// first child of class EXCEL7, then that child's object model. It returns false without
        /// touching COM when there is no main window or no such child. Failures after that point
        /// throw instead of returning false.
        /// </summary>
        public static bool TryGetApplication(Process p, out Microsoft.Office.Interop.Excel.Application com_application)
        {
            // A zero handle means the process has no main window to search, so it is reported as
            // having no application.
            IntPtr windowHandle = p.MainWindowHandle;

            if (windowHandle == IntPtr.Zero)
            {
                com_application = null;
                return false;
            }

            IntPtr hWndChild;
            if (!Win32.TryFindChildWindow(windowHandle, FindChildWindowPredicate, out hWndChild))
            {
                com_application = null;
                return false;
            }

            com_application = GetApplicationFromWindowHandle(hWndChild);
            return true;
        }

        /// <summary>
        /// Wraps a workbook found in a running process. Release only calls Marshal.ReleaseComObject
        /// on it and never calls Close on the workbook.
        /// </summary>
        private sealed class RentedWorkbook : IRentedWorkbook
        {
            private Microsoft.Office.Interop.Excel.Workbook _com_workbook;

            public RentedWorkbook(Microsoft.Office.Interop.Excel.Workbook com_workbook)
            {
                _com_workbook = com_workbook ?? throw new ArgumentNullException(nameof(com_workbook));
            }

            internal void Release()
            {
                if (_com_workbook == null)
                {
                    // A second Release finds the field already null and throws, so each rented
                    // workbook can be released at most once.
                    throw new InvalidOperationException("Cannot release the object multiple times");
                }

                Marshal.ReleaseComObject(_com_workbook);
                _com_workbook = null;
            }

            /// <inheritdoc/>
            public Microsoft.Office.Interop.Excel.Workbook UnwrapUnsafe()
            {
                // Returns null after Release, because the field is cleared there.
                return _com_workbook;
            }
        }
    }
}
