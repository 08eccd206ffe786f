namespace Dratanor.ManagedWin32;

using System;

/// <summary>
/// Where a hook is installed: the module and thread it watches, and optionally its kind.
/// </summary>
public sealed class HookOptions
{
    public HookOptions(IntPtr hMod, int threadId, int? hookType = null)
    {
        HMod = hMod;
        ThreadId = threadId;
        HookType = hookType;
    }

    public IntPtr HMod { get; }

    public int ThreadId { get; }

    public int? HookType { get; }

    /// <summary>
    /// A hook on the calling thread of this process.
    /// </summary>
    public static HookOptions App() => new HookOptions(IntPtr.Zero, GetCurrentThreadId());

    [System.Runtime.InteropServices.DllImport("kernel32.dll")]
    private static extern int GetCurrentThreadId();
}
