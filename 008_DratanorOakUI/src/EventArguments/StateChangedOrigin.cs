/*
 * Two origins a state change can come from, Source or Target.
 */
namespace Dratanor.Oak.UI.EventArguments
{
    public enum StateChangedOrigin
    {
        Source,
        Target
    }
}
