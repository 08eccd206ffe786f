/*
 * Names whether a data service link is kept or broken.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    public enum DataServiceLinkOptions
    {
        KeepLink,
        BreakLink,
    }
}
