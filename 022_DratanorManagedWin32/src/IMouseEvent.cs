/*
 * Mouse message with its window, message id and coordinates, which a consumer can mark as handled.
 */
namespace Dratanor.ManagedWin32;

public interface IMouseEvent
{
    IntPtr Hwnd { get; }

    Win32.WM Message { get; }

    int X { get; }

    int Y { get; }

    void MarkAsHandled();
}
