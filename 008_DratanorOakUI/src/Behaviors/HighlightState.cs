/*
 * None is zero, so an unset HighlightState reads as not highlighted.
 */
namespace Dratanor.Oak.UI.Behaviors
{
    public enum HighlightState
    {
        None = 0,
        Highlighted = 1,
    }
}
