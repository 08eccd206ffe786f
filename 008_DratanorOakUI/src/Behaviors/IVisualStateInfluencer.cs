/*
 * Publishes visual states as an observable; SetStateSignal takes the state to signal.
 */
using System;

namespace Dratanor.Oak.UI.Behaviors
{
    public interface IVisualStateInfluencer
    {
        IObservable<VisualState> VisualStateSignal { get; }

        void SetStateSignal(VisualState state);
    }
}
