using System;

namespace Dratanor.Office.InteropServices
{
    /// <summary>
    /// Receives the exceptions raised inside host callbacks, which must not reach the host.
    /// </summary>
    public interface IOfficeExceptionHandler
    {
        void HandleException(Exception exception);
    }
}
