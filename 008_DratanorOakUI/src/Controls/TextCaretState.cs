/*
 * Two caret states: select all of the text, or put the caret at the end.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum TextCaretState
    {
        SelectAll,
        AtEnd
    }
}
