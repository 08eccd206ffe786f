using Dratanor.Office.Primitives;
using System;

namespace Dratanor.Office.Repurposing
{
    /// <summary>
    /// Handles the repurposed built-in commands for the host window they were used in.
    /// </summary>
    public interface IRepurposedRibbonCommandHandler
    {
        IObservable<RepurposedCommandID> RepurposedCommandInvalidated { get; }

        bool GetRepurposedCommandEnabled(RepurposedCommandID commandId, IntPtr? hwnd);

        void OnRepurposedButtonPressed(RepurposedCommandID commandID, IntPtr? hwnd, out bool cancelDefault);

        void OnRepurposedCheckboxToggled(RepurposedCommandID commandID, IntPtr? hwnd, bool pressed);

        void OnRepurposedToggleButtonToggled(RepurposedCommandID commandID, IntPtr? hwnd, bool pressed, out bool cancelDefault);
    }
}
