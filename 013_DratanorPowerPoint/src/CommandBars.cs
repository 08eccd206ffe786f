/*
 * Runs built-in PowerPoint ribbon commands by identifier on the application's command bars. Each
 * ExecuteMso call checks the calling thread, rejects use after disposal, fetches a fresh
 * command-bars object, runs the command and releases that object before returning.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using OP = Microsoft.Office.Interop.PowerPoint;
using OC = Microsoft.Office.Core;

namespace Dratanor.PowerPoint
{
    [SuppressMessage(
        "Microsoft.Design",
        "CA1063:ImplementIDisposableCorrectly",
        Justification = "Sealed class with no inheritance")]
    internal sealed class CommandBars : ICommandBars
    {
        private readonly OP.Application _com_application;
        private readonly IComRelease _comRelease;
        /// <summary>
        /// Set once by Dispose and read by ExecuteMso to throw ObjectDisposedException. Dispose
        /// only sets this flag and releases nothing.
        /// </summary>
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly IDispatcherGuard _dispatcherGuard;

        public CommandBars(OP.Application com_application, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_application = com_application;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public void Dispose()
        {
            _isDisposed.CompareExchangeTo(true);
        }

        public void ExecuteMso(string id)
        {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed)
            {
                throw new System.ObjectDisposedException(nameof(CommandBars));
            }

            try
            {
                // The command-bars object is fetched on every call rather than cached. The finally
                // below therefore has to release it even when ExecuteMso throws, or each failed
                // command would leave a COM reference behind.
                OC.CommandBars com_commandBars = _com_application.CommandBars;
                try
                {
                    com_commandBars.ExecuteMso(id);
                }
                finally
                {
                    _comRelease.IfComObjectThenRelease(com_commandBars);
                }
            }
            catch (System.Exception ex)
            {
                // The ObjectDisposedException above is thrown outside this try, so it reaches the
                // caller unwrapped. Only failures from fetching or running the command are
                // converted here.
                throw ExceptionWrapper.WrapException(ex);
            }
        }
    }
}
