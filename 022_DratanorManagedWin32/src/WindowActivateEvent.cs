namespace Dratanor.ManagedWin32;

using System;

/// <summary>
/// A window was activated or deactivated.
/// </summary>
public sealed class WindowActivateEvent
{
    public WindowActivateEvent(IntPtr hwnd, WindowActivateEventType type)
    {
        Hwnd = hwnd;
        Type = type;
    }

    public IntPtr Hwnd { get; }

    public WindowActivateEventType Type { get; }
}
