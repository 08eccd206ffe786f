using System;

namespace Dratanor.Excel.Augmentation.Session
{
    /// <summary>
    /// A session over an Excel that the add-in started itself. Dispose releases the wrappers and
    /// leaves that Excel running; DisposeAndQuit quits it, and Kill ends its process at once.
    /// </summary>
    public interface IOwnedExcelSession : IDisposable
    {
        IApplication Application { get; }

        void DisposeAndQuit();

        void Kill();
    }
}
