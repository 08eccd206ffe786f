/*
 * Declares the standard COM IMessageFilter interface, which a COM apartment calls to decide how
 * incoming calls are handled and whether rejected outgoing calls are retried.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dratanor.Office.Augmentation.Threading
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000016-0000-0000-C000-000000000046")]
    public interface IOleMessageFilter
    {
        /// <summary>
        /// With PreserveSig, each method's Int32 goes back to COM unchanged rather than being
        /// turned into an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        Int32 HandleInComingCall(Int32 dwCallType, IntPtr hTaskCaller, Int32 dwTickCount, IntPtr lpInterfaceInfo);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        Int32 RetryRejectedCall(IntPtr hTaskCallee, Int32 dwTickCount, Int32 dwRejectType);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        Int32 MessagePending(IntPtr hTaskCallee, Int32 dwTickCount, Int32 dwPendingType);
    }
}
