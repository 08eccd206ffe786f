/*
 * Contract for answering ribbon queries and actions by control id, where each call also gets a COM
 * context object. The getters return enabled, visibility, image, tip, keytip and pressed state,
 * and the On methods receive clicks, toggles and drop-down choices. The two observables emit
 * string ids, one stream for buttons and one for toggle buttons.
 */
namespace Dratanor.Office.Extensibility
{
    using System;
    using System.Drawing;

    public interface INativeCustomRibbonCommandHandler
    {
        IObservable<string> RibbonButtonInvalidated { get; }

        IObservable<string> RibbonToggleButtonInvalidated { get; }

        bool GetEnabled(string id, object com_context);

        bool GetGroupIsVisible(string id, object com_context);

        Bitmap GetImage(string id, object com_context);

        string GetKeytip(string id, object com_context);

        string GetScreentip(string id, object com_context);

        bool GetShowImage(string id, object com_context);

        string GetSupertip(string id, object com_context);

        bool GetToggleButtonPressed(string id, object com_context);

        void OnButtonPressed(string id, object com_context);

        /// <summary>
        /// The chosen drop-down item arrives both as its id and as its index.
        /// </summary>
        void OnDropDownOptionSelected(string id, object com_context, string selectedID, int selectedIndex);

        void OnToggleButtonPressed(string id, object com_context, bool isPressed);
    }
}
