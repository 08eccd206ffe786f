using Dratanor.Office.Primitives;
using System;

namespace Dratanor.Office.Repurposing
{
    /// <summary>
    /// The host's callbacks for repurposed built-in commands, given the command id and the host's
    /// context object.
    /// </summary>
    public interface INativeRepurposedRibbonCommandHandler
    {
        IObservable<RepurposedCommandID> RepurposedCommandInvalidated { get; }

        void OnRepurposedButtonPressed(string id, object com_context, out bool cancelDefault);

        void OnRepurposedCheckboxToggled(string id, object com_context, bool pressed);

        void OnRepurposedToggleButtonToggled(string id, object com_context, bool pressed, out bool cancelDefault);
    }
}
