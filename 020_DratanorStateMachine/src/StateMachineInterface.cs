/*
 * A message computes the next state plus an effect, and a handler performs effects and may send
 * new messages back.
 */
using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace Dratanor.StateMachine;

public interface IStateMachineMessage<TState>
{
    (TState newState, IStateMachineEffect effect) Update(TState state);
}

public interface IStateMachineEffectHandler<TState>
{
    Task Handle(IStateMachineEffect effect, Action<IStateMachineMessage<TState>> messagePipe);
}
