/*
 * Choice between keeping or breaking a data service link; KeepLink is the default.
 */
namespace Dratanor.Oak.Core.DataConnections;

public enum DataServiceLinkOptions
{
    KeepLink,
    BreakLink,
}
