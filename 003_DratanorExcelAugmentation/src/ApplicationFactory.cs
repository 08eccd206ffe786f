/*
 * Builds the augmented Application by first wrapping a COM Excel application in a core
 * Dratanor.Excel.Application, which gets a pass-through thread context gateway and the injected
 * COM release and dispatcher guard.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel.Augmentation
{
    public sealed class ApplicationFactory : IApplicationFactory
    {
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherChecker;

        public ApplicationFactory(IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _comRelease = comRelease;
            _dispatcherChecker = dispatcherGuard;
        }

        /// <summary>
        /// Every call builds a fresh pair of wrappers; nothing is cached.
        /// </summary>
        public IApplication Create(Microsoft.Office.Interop.Excel.Application com_application)
        {
            return new Application(new Dratanor.Excel.Application(com_application, new PassThroughThreadContextGateway(), _comRelease, _dispatcherChecker));
        }
    }
}
