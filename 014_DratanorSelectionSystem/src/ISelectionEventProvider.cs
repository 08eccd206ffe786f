/*
 * Per-selection added and removed events. SelectionManager and
 * SelectionTypeMonitorSelectionService implement them and raise each one with themselves as
 * sender.
 */
using Dratanor.Events;
using Dratanor.SelectionSystem.EventArguments;

namespace Dratanor.SelectionSystem
{
    public interface ISelectionEventProvider
    {
        IEvent<ISelectionEventProvider, SelectionAddedEventArgs> SelectionAdded { get; }

        IEvent<ISelectionEventProvider, SelectionRemovedEventArgs> SelectionRemoved { get; }
    }
}
