/*
 * Finds Excel instances already running and wraps each in a session. For each process named EXCEL,
 * it scans the windows that process owns and looks for a child window of class EXCEL7. It asks
 * GetAccessibleObjectFromWindow for the COM object behind that window, casts it to an Excel Window
 * and takes its Application. The first application found in each process is built through
 * ApplicationFactory and then wrapped in SimpleApplicationSession, and processes with no reachable
 * window are dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Dratanor.Excel;
using Dratanor.Foundation;
using Dratanor.ManagedWin32;
using Dratanor.Office;
using Microsoft.Office.Interop.Excel;
using ComRelease = Dratanor.Office.InteropServices.IComRelease;
using Marshal = Dratanor.Office.InteropServices.Marshal;

namespace Dratanor.Excel.Augmentation.Session
{
    public sealed class ExcelProcessSessionResolver
    : IExistingExcelSessionResolver
    {
        private const uint c_dwobjectid = 0xFFFFFFF0;
        private const string c_processNameExcel = "EXCEL";
        private const string c_windowClassExcel = "EXCEL7";
        private static readonly Guid s_rrid = new Guid("{00020400-0000-0000-C000-000000000046}");


        private readonly ComRelease _comRelease;
        public ExcelProcessSessionResolver(ComRelease comRelease)
        {
            _comRelease = comRelease;
        }


        private IExcelSession CreateSession(IApplication coreApplication)
        {
            return new SimpleApplicationSession(coreApplication);
        }


        /// <summary>
        /// Enumeration callback: returning false stops the search at the first window of the Excel
        /// class and hands it back through lParam, and a zero class-name length means the lookup
        /// failed, so that window is skipped.
        /// </summary>
        private static bool FindChildWindowPredicate(IntPtr hwndChild, ref IntPtr lParam)
        {
            var className = new StringBuilder(128);
            var length = Win32.GetClassName(hwndChild, className, 128);

            if
            (
                length != 0
                &&
                className.ToString() == c_windowClassExcel
            )
            {
                lParam = hwndChild;
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Any failure gives Empty instead of an exception: no matching child, a nonzero result, a
        /// null object, or any throw.
        /// </summary>
        private Maybe<Microsoft.Office.Interop.Excel.Application> GetApplicationFromChildWindow(IntPtr handle)
        {
            var uuid = s_rrid;
            object objectPointer = null;
            try
            {
                if (!Win32.TryFindChildWindow(handle, FindChildWindowPredicate, out IntPtr handleChild))
                {
                    return Maybe<Microsoft.Office.Interop.Excel.Application>.Empty;
                }

                var result = Win32.GetAccessibleObjectFromWindow
                (
                    handleChild,
                    c_dwobjectid,
                    ref uuid,
                    ref objectPointer
                );

                if (result != 0)
                {
                    return Maybe<Microsoft.Office.Interop.Excel.Application>.Empty;
                }
                else if (objectPointer == null)
                {
                    return Maybe<Microsoft.Office.Interop.Excel.Application>.Empty;
                }

                var window = (Microsoft.Office.Interop.Excel.Window)objectPointer;
                return new Maybe<Microsoft.Office.Interop.Excel.Application>(window.Application);
            }
            catch
            {
                return Maybe<Microsoft.Office.Interop.Excel.Application>.Empty;
            }
            finally
            {
                // Runs on every path; the raw accessible object is released and only the
                // Application taken from it survives.
                Marshal.IfComObjectThenRelease(objectPointer);
            }
        }
        private Maybe<IApplication> GetApplication(Process p)
        {
            var processId = p.Id;

            // Keeps only windows whose owning process id matches; the filter is lazy and runs as
            // the handles are consumed.
            var handles = Win32.GetAllChildHandles(IntPtr.Zero)
                .Where(x =>
                {
                    Win32.GetWindowThreadProcessId(x, out uint windowProcessId);

                    return windowProcessId == (uint)processId;
                });

            // Captured once from the calling thread's dispatcher, before the handle sequence is
            // evaluated.
            var dispatcherGuard = DispatcherGuard.FromCurrentDispatcher();

            // Only the first window yielding an application is used, so one process gives at most
            // one application.
            return handles
                .Select(GetApplicationFromChildWindow)
                .NonEmpty()
                .MaybeFirst()
                .PipeMaybe(x => new ApplicationFactory(_comRelease, dispatcherGuard).Create(x))
                .As<IApplication>();
        }


        /// <summary>
        /// Processes are listed on each call, but window searches run only as the returned sequence
        /// is enumerated.
        /// </summary>
        public IEnumerable<IExcelSession> Resolve()
        {
            return Process.GetProcessesByName(c_processNameExcel)
                .Select(GetApplication)
                .NonEmpty()
                .Select(CreateSession);
        }
    }
}
