namespace Dratanor.ManagedWin32;

using System;

/// <summary>
/// An installed Windows hook that hands each call to a callback; disposing it removes the hook.
/// </summary>
internal sealed class RawWindowsHook : IDisposable
{
    private readonly Win32.HookProc _hookProc;
    private readonly Action<HookArgs> _process;
    private IntPtr _handle;

    public RawWindowsHook(Win32.HookType hookType, IntPtr hMod, int threadId, Action<HookArgs> process)
    {
        _process = process;
        // The delegate is kept in a field so it lives as long as the hook that calls it.
        _hookProc = OnHook;
        _handle = Win32.SetWindowsHookEx(hookType, _hookProc, hMod, threadId);
    }

    private IntPtr OnHook(int nCode, IntPtr wParam, IntPtr lParam)
    {
        if (nCode >= 0)
            _process(new HookArgs(nCode, wParam, lParam, _handle));

        return Win32.CallNextHookEx(_handle, nCode, wParam, lParam);
    }

    public void Dispose()
    {
        if (_handle == IntPtr.Zero)
            return;

        Win32.UnhookWindowsHookEx(_handle);
        _handle = IntPtr.Zero;
    }
}
