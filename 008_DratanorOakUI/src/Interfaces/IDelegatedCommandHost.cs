/*
 * A single callback with no arguments and no result, OnDelegatedCommandExecuted.
 */
namespace Dratanor.Oak.UI.Interfaces
{
    public interface IDelegatedCommandHost
    {
        void OnDelegatedCommandExecuted();
    }
}
