using System;
using Dratanor.ManagedWin32;

namespace Dratanor.Office.Augmentation.Services
{
    /// <summary>
    /// The window calls of <see cref="IWin32"/>, made on the Windows API.
    /// </summary>
    public sealed class Win32Shim : IWin32
    {
        public Boolean ActivateWindow(IntPtr hwnd) => Win32.ActivateWindow(hwnd);

        public Boolean SetForegroundWindow(IntPtr hwnd) => Win32.SetForegroundWindow(hwnd);
    }
}
