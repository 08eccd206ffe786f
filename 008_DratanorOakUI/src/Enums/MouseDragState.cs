/*
 * Three drag states: None, Selecting or Deselecting; None is 0.
 */
namespace Dratanor.Oak.UI.Enums
{
    public enum MouseDragState
    {
        None,
        Selecting,
        Deselecting
    }
}
