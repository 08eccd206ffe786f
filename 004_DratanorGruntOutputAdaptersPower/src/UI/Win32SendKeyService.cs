using System.Runtime.InteropServices;
using System.Windows.Input;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// Presses a key as the keyboard would, so that the window with the focus (the host's document
    /// window) takes it: for example the Apps key, which opens the host's own context menu.
    /// </summary>
    internal sealed class Win32SendKeyService
    {
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, System.UIntPtr dwExtraInfo);

        /// <summary>
        /// The key goes down and up at once.
        /// </summary>
        public void SendKeyPress(Key key)
        {
            var virtualKey = (byte)KeyInterop.VirtualKeyFromKey(key);
            keybd_event(virtualKey, 0, 0, System.UIntPtr.Zero);
            keybd_event(virtualKey, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
        }
    }
}
