/*
 * Disabled is zero, so default(CollisionBoxDisplayMode) is Disabled, not Fill or Border.
 */
namespace Dratanor.Oak.UI.Commands
{
    public enum CollisionBoxDisplayMode
    {
        Disabled = 0,
        Fill = 1,
        Border = 2,
    }
}
