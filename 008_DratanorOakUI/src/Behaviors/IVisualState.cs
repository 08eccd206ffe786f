/*
 * State is settable, and StateChanged is the event for its changes.
 */
using System;
using Dratanor.Events;

namespace Dratanor.Oak.UI.Behaviors
{
    public interface IVisualState
    {
        VisualState State { get; set; }

        IEvent<IVisualState, EventArgs> StateChanged { get; }
    }
}
