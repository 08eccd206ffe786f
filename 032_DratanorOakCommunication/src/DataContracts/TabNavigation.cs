/*
 * The tabs that can be navigated to: Modifiers is 0 and Filters is 1.
 */
namespace Dratanor.Oak.Communication.DataContracts
{
    public enum TabNavigation
    {
        Modifiers,
        Filters
    }
}
