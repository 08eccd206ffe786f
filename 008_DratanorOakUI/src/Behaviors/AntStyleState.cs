/*
 * Two states; Active is zero and so is the default value.
 */
namespace Dratanor.Oak.UI.Behaviors
{
    public enum AntStyleState
    {
        Active = 0,
        Disabled = 1,
    }
}
