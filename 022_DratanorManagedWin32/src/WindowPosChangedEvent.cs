namespace Dratanor.ManagedWin32;

using System;

/// <summary>
/// A window moved or changed size: its new position and size in pixels.
/// </summary>
public sealed class WindowPosChangedEvent
{
    public WindowPosChangedEvent(IntPtr hwnd, int x, int y, int width, int height)
    {
        Hwnd = hwnd;
        X = x;
        Y = y;
        Width = width;
        Height = height;
    }

    public IntPtr Hwnd { get; }

    public int X { get; }

    public int Y { get; }

    public int Width { get; }

    public int Height { get; }
}
