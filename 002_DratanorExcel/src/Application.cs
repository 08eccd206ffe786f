/*
 * Wraps a COM Excel application object behind IApplication, and rethrows COM failures from its
 * property accessors, InputBox and Quit through ExceptionWrapper.WrapException. The workbook
 * collection wrapper is built from the application's Workbooks. The before-close observable uses
 * that same collection to wrap the workbook Excel passes in. Ranges returned by InputBox stay in
 * _cachedRanges until they report disposal through IRangeOwner.NotifyDisposed or DisposeChildren
 * disposes them. Dispose tears down these children first and only then releases the COM
 * application, which a flag guards against repeat release.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.Office.Modules;

namespace Dratanor.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    public sealed class Application : IRangeOwner, IApplication
    {
        /// <summary>
        /// The raw COM application; every member of this class reads from or writes to it, and
        /// DisposeApplication releases it.
        /// </summary>
        private readonly Excel.Application _com_application;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        /// <summary>
        /// Holds the ranges handed out by InputBox so DisposeChildren can release any the caller
        /// never disposed; entries leave through IRangeOwner.NotifyDisposed.
        /// </summary>
        private readonly HashSet<Range> _cachedRanges = new HashSet<Range>();
        private readonly IThreadContextGateway _threadContextGateway;
        /// <summary>
        /// Flag that lets DisposeApplication release the COM application only on its first call.
        /// </summary>
        private readonly InterlockedBoolean _isApplicationDisposed = new InterlockedBoolean(false);
        private readonly IObservable<BeforeCloseEventArgs> _workbookBeforeCloseObservable;
        /// <summary>
        /// Pairs a getter for the COM Workbooks with a factory that wraps it; both the Workbooks
        /// property and the before-close handler go through GetValue on it.
        /// </summary>
        private readonly LazyDisposableComObject<Excel.Workbooks, WorkbookCollection> _workbooks;

        public Application(Excel.Application com_application, IThreadContextGateway threadContextGateway, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_application = com_application;
            _threadContextGateway = threadContextGateway;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            // The factory passes the same thread gateway, release helper and dispatcher guard on,
            // so workbook wrappers share this application's COM handling.
            _workbooks = new LazyDisposableComObject<Excel.Workbooks, WorkbookCollection>(
                () => com_application.Workbooks,
                n => new WorkbookCollection(n, threadContextGateway, comRelease, dispatcherGuard),
                dispatcherGuard);

            // Built after _workbooks is assigned, because the event handler reads _workbooks when
            // an event fires.
            _workbookBeforeCloseObservable = CreateBeforeCloseObservable();
        }

        /// <summary>
        /// Caption and the other properties below follow one pattern: each forwards to the COM
        /// object and converts any exception through ExceptionWrapper.WrapException before
        /// rethrowing.
        /// </summary>
        public string Caption
        {
            get
            {
                try
                {
                    return _com_application.Caption;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_application.Caption = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public bool DisplayAlerts
        {
            get
            {
                try
                {
                    return _com_application.DisplayAlerts;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_application.DisplayAlerts = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public bool EnableEvents
        {
            get
            {
                try
                {
                    return _com_application.EnableEvents;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_application.EnableEvents = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public int Hwnd
        {
            get
            {
                try
                {
                    return _com_application.Hwnd;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public ReferenceStyle ReferenceStyle
        {
            get
            {
                try
                {
                    // Casts by underlying numeric value, so ReferenceStyle must keep the same
                    // values as the COM enum for the result to be meaningful.
                    return (ReferenceStyle) _com_application.ReferenceStyle;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public bool ScreenUpdating
        {
            get
            {
                try
                {
                    return _com_application.ScreenUpdating;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_application.ScreenUpdating = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public int SheetsInNewWorkbook
        {
            get
            {
                try
                {
                    return _com_application.SheetsInNewWorkbook;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_application.SheetsInNewWorkbook = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public string Version
        {
            get
            {
                try
                {
                    return _com_application.Version;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public bool Visible
        {
            get
            {
                try
                {
                    return _com_application.Visible;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_application.Visible = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public IObservable<BeforeCloseEventArgs> WorkbookBeforeClose
        {
            get { return _workbookBeforeCloseObservable; }
        }

        public IWorkbookCollection Workbooks
        {
            get { return _workbooks.GetValue(); }
        }

        private IObservable<BeforeCloseEventArgs> CreateBeforeCloseObservable()
        {
            // The first lambda adapts a subscriber's handler into a COM WorkbookBeforeClose
            // delegate, and the other two attach and detach that delegate on the COM application
            // through ComAwareEventInfo.
            return EventModule.FromEvent<Excel.AppEvents_WorkbookBeforeCloseEventHandler, BeforeCloseEventArgs>(
                handler => (Excel.Workbook wb, ref bool Cancel) =>
                {
                    // Set before any wrapping happens, so the code that follows runs with this
                    // gateway's thread context.
                    _threadContextGateway.SetThreadContext();

                    // Stays false unless GetWrapped sets it, so an exception thrown before or
                    // inside GetWrapped still leads the finally block to release wb.
                    var queriedWorkbook = false;

                    try
                    {
                        // The args start with Excel's current Cancel value, so a handler that does
                        // not touch Cancel leaves Excel's decision unchanged.
                        var args = new BeforeCloseEventArgs(_workbooks.GetValue().GetWrapped(wb, out queriedWorkbook), Cancel);
                        handler(args);

                        // Writes the handler's choice back through the ref parameter; for example,
                        // a handler that sets args.Cancel to true makes Excel keep the workbook
                        // open.
                        Cancel = args.Cancel;
                    }
                    catch (Exception e)
                    {
                        // Exceptions are logged and not rethrown, so a failing handler never
                        // propagates into Excel's event call; Cancel then keeps whatever value it
                        // had before.
                        Logging.Logger.Log(ExceptionWrapper.WrapException(e));
                    }
                    finally
                    {
                        // The raw workbook reference is released here only when GetWrapped did not
                        // report it as queried.
                        if (!queriedWorkbook)
                        {
                            _comRelease.IfComObjectThenRelease(wb);
                        }
                    }
                },
                x => new ComAwareEventInfo(typeof(Excel.AppEvents_Event), "WorkbookBeforeClose").AddEventHandler(_com_application, x),
                x => new ComAwareEventInfo(typeof(Excel.AppEvents_Event), "WorkbookBeforeClose").RemoveEventHandler(_com_application, x));
        }

        /// <summary>
        /// Called back by a Range created with this application as owner, so a range the caller
        /// disposes no longer sits in _cachedRanges.
        /// </summary>
        void IRangeOwner.NotifyDisposed(Range range)
        {
            _cachedRanges.Remove(range);
        }

        public void DisposeApplication()
        {
            // A second call returns here without releasing the COM application again.
            if (_isApplicationDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_application);
        }

        public void DisposeChildren()
        {
            // Takes a snapshot and clears the set before disposing. Iterating a snapshot keeps the
            // loop valid even if a disposing range calls NotifyDisposed, which removes from the
            // same set.
            var immutableArray = _cachedRanges.ToImmutableArray();
            _cachedRanges.Clear();
            foreach (var range in immutableArray)
            {
                range.Dispose();
            }
            // Workbook wrappers are disposed after the cached ranges and before Dispose releases
            // the application.
            _workbooks.Dispose();
        }

        public void Dispose()
        {
            // Children go first so that their COM references are released while the application
            // object is still held.
            DisposeChildren();
            DisposeApplication();
        }

        public IRange InputBox(string prompt, string title, string @default)
        {
            Excel.Range range = null;
            try
            {
                // The last argument chooses the kind of input Excel asks for. The `as` cast turns
                // any result that is not an Excel.Range, such as a boolean, into null.
                range = _com_application.InputBox(prompt, title, @default, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 8) as Excel.Range;
            }
            catch (Exception e)
            {
                _comRelease.IfComObjectThenRelease(range);
                throw ExceptionWrapper.WrapException(e);
            }

            // A null here means no range came back, and no wrapper is created or cached.
            if (range == null)
                return null;

            var result = new Range(this, range, _threadContextGateway, _comRelease, _dispatcherGuard);
            // Caching the wrapper lets DisposeChildren release it if the caller never disposes it.
            _cachedRanges.Add(result);

            return result;
        }

        public void Quit()
        {
            try
            {
                _com_application.Quit();
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }
    }
}
