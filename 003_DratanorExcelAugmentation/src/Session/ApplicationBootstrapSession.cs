using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel.Augmentation.Session
{
    /// <summary>
    /// A session over an Excel it starts itself; ending it quits that Excel.
    /// </summary>
    internal sealed class ApplicationBootstrapSession : IExcelSession
    {
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private IApplication _application;

        public ApplicationBootstrapSession(IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public void Start()
        {
            var com_application = (Microsoft.Office.Interop.Excel.Application)new Microsoft.Office.Interop.Excel.ApplicationClass();
            _application = new ApplicationFactory(_comRelease, _dispatcherGuard).Create(com_application);
        }

        public IApplication GetApplication() => _application;

        public void Dispose() => _application?.DisposeAndQuit();
    }
}
