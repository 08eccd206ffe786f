/*
 * Contract with the same set of per-id queries and actions as the native handler, except that each
 * call carries an optional window handle instead of a COM context. The getters report enabled,
 * image, tips, keytip, pressed and visibility state, and the On methods take button, toggle and
 * drop-down events.
 */
namespace Dratanor.Office.Extensibility
{
    using System;
    using System.Drawing;

    public interface IRibbonExtensionCommandHandler
    {
        IObservable<string> RibbonButtonInvalidated { get; }

        IObservable<string> RibbonToggleButtonInvalidated { get; }
        
        /// <summary>
        /// hwnd is nullable, so each implementing method has to handle calls that come with no
        /// window handle.
        /// </summary>
        bool GetCustomButtonEnabled(string id, IntPtr? hwnd);

        Bitmap GetCustomButtonImage(string id, IntPtr? hwnd);

        string GetCustomButtonKeytip(string id, IntPtr? hwnd);

        string GetCustomButtonScreentip(string id, IntPtr? hwnd);

        string GetCustomButtonSupertip(string id, IntPtr? hwnd);

        bool GetCustomToggleButtonPressed(string id, IntPtr? hwnd);

        bool GetGroupIsVisible(string id, IntPtr? hwnd);

        bool GetShowCustomButtonImage(string id, IntPtr? hwnd);

        void OnCustomButtonPressed(string id, IntPtr? hwnd);

        void OnCustomDropDownOptionSelected(string id, IntPtr? hwnd, string selectedID, int selectedIndex);

        void OnCustomToggleButtonPressed(string id, IntPtr? hwnd, bool isPressed);
    }
}
