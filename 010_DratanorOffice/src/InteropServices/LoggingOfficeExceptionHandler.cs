using System;
using Dratanor.Logging;

namespace Dratanor.Office.InteropServices
{
    /// <summary>
    /// Writes the exceptions raised inside host callbacks to the log, so none reaches the host.
    /// </summary>
    public sealed class LoggingOfficeExceptionHandler : IOfficeExceptionHandler
    {
        public void HandleException(Exception exception) => Logger.Log(exception);
    }
}
