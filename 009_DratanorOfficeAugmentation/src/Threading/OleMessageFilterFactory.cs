/*
 * Builds a COM message filter whose only non-default behaviour is retrying. Every incoming call is
 * accepted, and pending messages get default processing. A call the server rejected is handed to
 * the busy handler, and the handler's return value goes back to COM unchanged.
 */
using System;

namespace Dratanor.Office.Augmentation.Threading
{
    /// <summary>
    /// Creates the COM message filter that hands calls the server rejects to a busy handler, and lets
    /// every other call through.
    /// </summary>
    public sealed class OleMessageFilterFactory : IOleMessageFilterFactory
    {
        public IOleMessageFilter Create(IServerBusyHandler retryHandler)
        {
            // A null handler is refused here, so the filter never holds null.
            return new OleMessageFilter(retryHandler ?? throw new ArgumentNullException(nameof(retryHandler)));
        }

        private sealed class OleMessageFilter : IOleMessageFilter
        {
            private const Int32 SERVERCALL_ISHANDLED = 0;

            private const Int32 PENDINGMSG_WAITDEFPROCESS = 2;

            private readonly IServerBusyHandler _retryHandler;

            public OleMessageFilter(IServerBusyHandler retryHandler)
            {
                _retryHandler = retryHandler;
            }

            public Int32 HandleInComingCall(Int32 dwCallType, IntPtr hTaskCaller, Int32 dwTickCount, IntPtr lpInterfaceInfo)
            {
                return SERVERCALL_ISHANDLED;
            }

            public Int32 MessagePending(IntPtr hTaskCallee, Int32 dwTickCount, Int32 dwPendingType)
            {
                return PENDINGMSG_WAITDEFPROCESS;
            }

            public Int32 RetryRejectedCall(IntPtr hTaskCallee, Int32 dwTickCount, Int32 dwRejectType)
            {
                // dwRejectType is passed through as is. Under the COM message filter contract, the
                // returned number decides whether the call is cancelled or retried.
                return _retryHandler.HandleBusy(dwRejectType);
            }
        }
    }
}
