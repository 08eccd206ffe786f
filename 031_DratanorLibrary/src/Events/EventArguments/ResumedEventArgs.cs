/*
 * Event arguments exposing the boolean passed at construction through the read-only Dirty.
 */
namespace Dratanor.Library.Events.EventArguments;

public class ResumedEventArgs(bool dirty) : EventArgs
{
    public bool Dirty { get; } = dirty;
}
