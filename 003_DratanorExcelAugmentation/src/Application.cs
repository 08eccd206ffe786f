/*
 * Wraps a core Excel application object behind the augmented IApplication interface. Most
 * properties read or write straight through to the core object. Workbooks builds its wrapper
 * collection on first access and reuses it after that. Dispose and DisposeAndQuit share one
 * interlocked flag, so whichever runs first does the cleanup and any later call to either returns
 * at once. RangeInputBox turns the core input box result into a Range wrapper bound to this
 * application, or into null.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;

namespace Dratanor.Excel.Augmentation
{
    public class Application : IApplication
    {
        private readonly Dratanor.Excel.IApplication _coreApplication;
        /// <summary>
        /// Created on the first read of Workbooks; every later read returns that same
        /// WorkbookCollection instance.
        /// </summary>
        private readonly System.Lazy<IWorkbookCollection> _workbooks;
        /// <summary>
        /// Shared by Dispose and DisposeAndQuit and never reset, so after Dispose has run,
        /// DisposeAndQuit returns without quitting.
        /// </summary>
        private InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Application(Dratanor.Excel.IApplication coreApplication)
        {
            _coreApplication = coreApplication;
            // The factory captures this, so the collection gets the augmented wrapper as its
            // parent, not the core object.
            _workbooks = new Lazy<IWorkbookCollection>(() =>
            {
                return new WorkbookCollection(this, _coreApplication.Workbooks);
            });
        }

        public string Caption
        {
            get
            {
                return _coreApplication.Caption;
            }
            set
            {
                _coreApplication.Caption = value;
            }
        }

        public bool DisplayAlerts
        {
            get
            {
                return _coreApplication.DisplayAlerts;
            }
            set
            {
                _coreApplication.DisplayAlerts = value;
            }
        }

        public bool EnableEvents
        {
            get
            {
                return _coreApplication.EnableEvents;
            }
            set
            {
                _coreApplication.EnableEvents = value;
            }
        }

        public IntPtr Handle
        {
            get
            {
                // The core object reports the window handle as a number; it is wrapped into an
                // IntPtr on each read.
                return new IntPtr(_coreApplication.Hwnd);
            }
        }

        /// <summary>
        /// Read-only twin of Visible; both read the same core property.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _coreApplication.Visible;
            }
        }

        public ReferenceStyle ReferenceStyle
        {
            get
            {
                return _coreApplication.ReferenceStyle;
            }
        }

        public bool ScreenUpdating
        {
            get
            {
                return _coreApplication.ScreenUpdating;
            }
            set
            {
                _coreApplication.ScreenUpdating = value;
            }
        }

        public int SheetsInNewWorkbook
        {
            get
            {
                return _coreApplication.SheetsInNewWorkbook;
            }
            set
            {
                _coreApplication.SheetsInNewWorkbook = value;
            }
        }

        public string Version
        {
            get
            {
                return _coreApplication.Version;
            }
        }

        public bool Visible
        {
            get
            {
                return _coreApplication.Visible;
            }
            set
            {
                _coreApplication.Visible = value;
            }
        }

        public IObservable<BeforeCloseEventArgs> WorkbookBeforeClose
        {
            get { return _coreApplication.WorkbookBeforeClose; }
        }

        public IWorkbookCollection Workbooks
        {
            get
            {
                return _workbooks.Value;
            }
        }

        public void DisposeAndQuit()
        {
            // A true result means the flag was already set by an earlier Dispose or
            // DisposeAndQuit, so this call does nothing.
            if (_isDisposed.CompareExchangeTo(true) == true)
                return;

            // Dispose of Workbooks
            _coreApplication.DisposeChildren();

            // Quit Excel application
            _coreApplication.Quit();

            // Dispose of Application
            _coreApplication.DisposeApplication();
        }

        public void Dispose()
        {
            // Don't want to dispose twice
            if (_isDisposed.CompareExchangeTo(true) == true)
                return;
            // Hands all cleanup to the core object; unlike DisposeAndQuit it never calls Quit.
            _coreApplication.Dispose();
        }

        /// <summary>
        /// Gives null both when the core input box returns null and when it throws, so callers see
        /// only a range or null.
        /// </summary>
        public IRange RangeInputBox(string prompt, string title, string defaultRange)
        {
            try
            {
                var range = _coreApplication.InputBox(prompt, title, defaultRange);
                if (range == null)
                    return null;

                return new Range(this, range);
            }
            catch
            {
                // Any exception from the input box or from building the wrapper is swallowed here.
                return null;
            }
        }
    }

}
