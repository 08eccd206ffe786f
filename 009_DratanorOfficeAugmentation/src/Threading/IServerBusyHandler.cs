using System;

namespace Dratanor.Office.Augmentation.Threading
{
    /// <summary>
    /// Takes the same rejection type that RetryRejectedCall receives and returns an Int32 reply.
    /// </summary>
    public interface IServerBusyHandler
    {
        Int32 HandleBusy(Int32 dwRejectType);
    }
}
