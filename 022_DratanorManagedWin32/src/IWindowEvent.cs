/*
 * Raw hooked window message with its handle, message id, wParam and lParam, and a handled marker.
 */
namespace Dratanor.ManagedWin32;

public interface IWindowEvent
{
    IntPtr Hwnd { get; }

    IntPtr LParam { get; }

    Win32.WM Message { get; }

    IntPtr WParam { get; }

    void MarkAsHandled();
}
