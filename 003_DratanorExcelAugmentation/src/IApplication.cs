/*
 * Declares the Excel surface the add-in works with: application window and alert switches, its
 * workbooks, and a prompt that asks the user for a range.
 */
using System;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A running Excel as the add-in uses it.
    /// </summary>
    public interface IApplication : IDisposable
    {
        string Caption { get; set; }
        bool DisplayAlerts { get; set; }
        IntPtr Handle { get; }
        bool IsVisible { get; }
        ReferenceStyle ReferenceStyle { get; }
        bool ScreenUpdating { get; set; }
        string Version { get; }
        bool Visible { get; set; }
        /// <summary>
        /// Exposed as an observable, so a listener holds a subscription and stops listening by
        /// disposing it.
        /// </summary>
        IObservable<BeforeCloseEventArgs> WorkbookBeforeClose { get; }
        IWorkbookCollection Workbooks { get; }
        void DisposeAndQuit();
        IRange RangeInputBox(string prompt, string title, string defaultRange);
    }
}
