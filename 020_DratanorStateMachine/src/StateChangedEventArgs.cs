/*
 * Event data holding the state before and after a transition.
 */
using System;

namespace Dratanor.StateMachine;

public sealed class StateChangedEventArgs<TState>(TState oldState, TState newState)
    : EventArgs
    {
        public TState NewState { get; } = newState;
        public TState OldState { get; } = oldState;
    }
