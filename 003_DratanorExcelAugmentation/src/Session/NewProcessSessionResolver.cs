/*
 * Builds an Excel session tied to the calling thread's dispatcher and the injected COM release
 * helper, starts it, and returns it already started.
 */
using Dratanor.Office.InteropServices;
using Dratanor.Office;

namespace Dratanor.Excel.Augmentation.Session
{
    public sealed class NewProcessSessionResolver : INewProcessExcelSessionResolver
    {
        private readonly IComRelease _comRelease;

        public NewProcessSessionResolver(IComRelease comRelease)
        {
            _comRelease = comRelease;
        }

        public IOwnedExcelSession Resolve(bool startHidden)
        {
            // Resolve must run on the thread whose dispatcher the session should use.
            DispatcherGuard dispatcherGuard = DispatcherGuard.FromCurrentDispatcher();

            ApplicationBootstrapSession session = new ApplicationBootstrapSession(_comRelease, dispatcherGuard);
            // startHidden is passed through unchanged.
            session.Start(startHidden);

            return session;
        }
    }
}
