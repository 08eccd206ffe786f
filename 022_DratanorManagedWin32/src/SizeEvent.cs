namespace Dratanor.ManagedWin32;

using System;

/// <summary>
/// A window's client area changed size; Type tells how (restored, minimized, maximized).
/// </summary>
public sealed class SizeEvent
{
    public SizeEvent(IntPtr hwnd, uint width, uint height, int type)
    {
        Hwnd = hwnd;
        Width = width;
        Height = height;
        Type = type;
    }

    public IntPtr Hwnd { get; }

    public uint Width { get; }

    public uint Height { get; }

    public int Type { get; }
}
