/*
 * Event arguments holding old and new integer keys, both set only by the constructor.
 */
namespace Dratanor.Library.Events.EventArguments;

public class KeyChangedEventArgs(int oldKey, int newKey) : EventArgs
{
    public int NewKey { get; private set; } = newKey;
    public int OldKey { get; private set; } = oldKey;
}
