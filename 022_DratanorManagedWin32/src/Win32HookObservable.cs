namespace Dratanor.ManagedWin32;

using System;
using System.Reactive.Subjects;

/// <summary>
/// Picks the hook observable for the running Windows: from Windows 10 on, observers run with the
/// DPI awareness of the thread that made the hook.
/// </summary>
internal static class Win32HookObservable
{
    public static IConnectableObservable<HookArgs> Create(Win32.HookType hookType, IntPtr hMod, int threadId) =>
        OperatingSystem.IsWindowsVersionAtLeast(10, 0, 14393)
            ? new Win32HookObservableWindows10(hookType, hMod, threadId)
            : new Win32HookObservableWindows8(hookType, hMod, threadId);
}
