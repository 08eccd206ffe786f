using System;

namespace Dratanor.Office.Augmentation.Threading
{
    /// <summary>
    /// Answers a busy server by retrying the call at once, for as long as the server only asks to be
    /// called again later; a call the server rejects outright is cancelled.
    /// </summary>
    public sealed class NaiveServerBusyRetryHandler : IServerBusyHandler
    {
        private const Int32 SERVERCALL_RETRYLATER = 2;

        private const Int32 RetryImmediately = 99;

        private const Int32 Cancel = -1;

        public Int32 HandleBusy(Int32 dwRejectType)
        {
            return dwRejectType == SERVERCALL_RETRYLATER ? RetryImmediately : Cancel;
        }
    }
}
