/*
 * Normal is zero, so an unset VisualState means Normal.
 */
namespace Dratanor.Oak.UI.Behaviors
{
    public enum VisualState
    {
        Normal = 0,
        Faded = 1,
        Hidden = 2,
    }
}
