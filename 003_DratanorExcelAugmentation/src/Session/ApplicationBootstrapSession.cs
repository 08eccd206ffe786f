using System.Diagnostics;
using Dratanor.ManagedWin32;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel.Augmentation.Session
{
    /// <summary>
    /// A session over an Excel it starts itself: disposing it releases the wrappers, quitting or
    /// killing it ends that Excel.
    /// </summary>
    internal sealed class ApplicationBootstrapSession : IExcelSession, IOwnedExcelSession
    {
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private IApplication _application;
        private uint _processId;

        public ApplicationBootstrapSession(IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public void Start(bool startHidden)
        {
            var com_application = (Microsoft.Office.Interop.Excel.Application)new Microsoft.Office.Interop.Excel.ApplicationClass();
            com_application.Visible = !startHidden;
            Win32.GetWindowThreadProcessId(new System.IntPtr(com_application.Hwnd), out _processId);
            _application = new ApplicationFactory(_comRelease, _dispatcherGuard).Create(com_application);
        }

        public IApplication Application => _application;

        public IApplication GetApplication() => _application;

        public void Dispose() => _application?.Dispose();

        public void DisposeAndQuit() => _application?.DisposeAndQuit();

        /// <summary>
        /// For an Excel that no longer answers: its process is ended without asking it to quit.
        /// </summary>
        public void Kill()
        {
            Process.GetProcessById((int)_processId).Kill();
            _application?.Dispose();
        }
    }
}
