using System;

namespace Dratanor.Office.Augmentation.Threading
{
    /// <summary>
    /// Registers a message filter and returns an IDisposable whose lifetime the caller owns.
    /// </summary>
    public interface IOleMessageFilterRegistrator
    {
        IDisposable Register(IOleMessageFilter oleMessageFilter);
    }
}
