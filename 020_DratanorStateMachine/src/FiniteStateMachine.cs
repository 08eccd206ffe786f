/*
 * Keeps a current state and advances it through messages. Each message maps the state to a new
 * state plus an effect, and the new state is published to subscribers. Any effect other than None
 * is started without waiting for it, and its handler may send further messages back into Update.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.StateMachine;

public sealed class FiniteStateMachine<TState>(
    IStateMachineEffectHandler<TState> effectHandler, TState initialState)
{
    private readonly IStateMachineEffectHandler<TState> _effectHandler = effectHandler;
    /// <summary>
    /// Seeded with initialState, so new StateChanged subscribers receive the current value at once.
    /// </summary>
    private readonly BehaviorSubject<TState> _state = new(initialState);

    /// <summary>
    /// Awaits the task and returns quietly on cancellation or any other exception, so nothing
    /// reaches the caller.
    /// </summary>
    public static async void RunEffectTask(Task task)
    {
        try
        {
            await task;
        }
        catch (TaskCanceledException)
        {
            return;
        }
        catch
        {
            return;
        }
    }

    public IObservable<TState> StateChanged => _state.AsObservable();

    public TState State => _state.Value;

    private async Task RunEffect(IStateMachineEffect effect)
    {
        switch (effect)
        {
            case var none when ReferenceEquals(none, StateMachineEffect.None):
                break;

            // The effects run in order, each awaited before the next, and nested batches recurse.
            case StateMachineEffect.BatchEffect batch:
                foreach (IStateMachineEffect e in batch.Effects)
                    await RunEffect(e);
                break;

            default:
                // Update is passed as the message pipe, so handler results re-enter the machine.
                await _effectHandler.Handle(
                    effect, this.Update);
                break;
        }
    }

    private readonly object _mutex = new();

    public void Update(IStateMachineMessage<TState> message)
    {
        lock (_mutex)
        {
            (TState newState, IStateMachineEffect effect) = message.Update(_state.Value);
            _state.OnNext(newState);
            if (!ReferenceEquals(effect, StateMachineEffect.None))
            {
                _ = Thread.CurrentThread.GetApartmentState();
                RunEffectTask(RunEffect(effect));
            }
        }
    }
}
