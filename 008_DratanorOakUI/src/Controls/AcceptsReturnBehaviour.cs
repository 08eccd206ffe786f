/*
 * Four choices for handling Enter in text input; NoLineBreak is zero and so is the default.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum AcceptsReturnBehaviour
    {
        NoLineBreak = 0,
        LineBreakOnEnter = 1,
        LineBreakOnShiftOrAltEnter = 2,
        AcceptsReturn = 3,
    }
}
