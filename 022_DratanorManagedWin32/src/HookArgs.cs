namespace Dratanor.ManagedWin32;

using System;

/// <summary>
/// One call of a Windows hook: its code and parameters, and the handle of the hook that saw it.
/// </summary>
public sealed class HookArgs
{
    public HookArgs(int code, IntPtr wParam, IntPtr lParam, IntPtr handler)
    {
        Code = code;
        WParam = wParam;
        LParam = lParam;
        Handler = handler;
    }

    public int Code { get; }

    public IntPtr WParam { get; }

    public IntPtr LParam { get; }

    public IntPtr Handler { get; }
}
