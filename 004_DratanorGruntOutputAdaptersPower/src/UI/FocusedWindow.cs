/*
 * Gives a window handle a readable name, resolved lazily. The slide window and the overlay get
 * fixed names. Any other window uses its native title, or "Unknown" when the title is blank.
 */
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    public class FocusedWindow : IFocusedWindow
    {
        private readonly Lazy<string> _windowTitle;

        /// <summary>
        /// The handle checks come first, so the slide and overlay windows never need a native title
        /// lookup.
        /// </summary>
        public static string GetNameForHwnd(IntPtr hwnd, IntPtr documentWindowHandle, IntPtr overlayHandle, IWindowsNativeService windowsNativeService)
        {
            if (hwnd == documentWindowHandle)
                return "Slide";

            if (hwnd == overlayHandle)
                return "Overlay";

            string title = windowsNativeService.GetWindowTitle(hwnd);
            if (!string.IsNullOrWhiteSpace(title))
                return title;

            return "Unknown";
        }

        public FocusedWindow(IntPtr hwnd, IntPtr documentWindowHandle, IntPtr overlayHandle, IWindowsNativeService windowsNativeService)
        {
            // The lookup is deferred until WindowTitle is first read. After that, the cached
            // result is reused.
            _windowTitle = new Lazy<string>(() => GetNameForHwnd(hwnd, documentWindowHandle, overlayHandle, windowsNativeService));
        }

        public string WindowTitle => _windowTitle.Value;
    }
}
