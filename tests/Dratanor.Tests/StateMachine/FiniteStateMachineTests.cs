/*
 * Drives FiniteStateMachine<string> with Message records. Each message's Update maps the current
 * state to a new state and an effect. The machine hands that effect to Handler, which records it.
 * For a Load effect, Handler feeds a "loaded" message back through the pipe; for the effect named
 * "throw", it throws. The tests follow a state change caused by an effect's reply, the order in
 * which batched effects run, and a failing effect that must not reach the caller.
 */
using Dratanor.StateMachine;
using Xunit;

namespace Dratanor.Tests.StateMachine;

public class FiniteStateMachineTests
{
    [Fact]
    public void AMessageMovesTheStateAndItsEffectFeedsAMessageBack()
    {
        var handler = new Handler();
        var machine = new FiniteStateMachine<string>(handler, "idle");
        var states = new List<string>();
        using var subscription = machine.StateChanged.Subscribe(states.Add);

        machine.Update(new Message(_ => ("loading", new Load())));

        // "idle" comes first because the subscriber receives the current state as soon as it
        // subscribes. After that come the message's state and the state sent back by Load.
        Assert.Equal(["idle", "loading", "loaded"], states);
        Assert.Equal("loaded", machine.State);
    }

    [Fact]
    public void ABatchRunsItsEffectsInOrderAndNoneReachesNoHandler()
    {
        var handler = new Handler();
        var machine = new FiniteStateMachine<string>(handler, "idle");
        IStateMachineEffect first = new Named("first"), second = new Named("second"), third = new Named("third");

        // An effect of None is never passed to the handler, so Handled ends up holding only the
        // three named effects.
        machine.Update(new Message(s => (s, StateMachineEffect.None)));
        machine.Update(new Message(s => (s, StateMachineEffect.Batch(first, StateMachineEffect.Batch(second, third)))));

        // The nested batch is flattened in order, giving first, second, third.
        Assert.Equal([first, second, third], handler.Handled);
    }

    [Fact]
    public void AFailingEffectDoesNotReachTheCaller()
    {
        var machine = new FiniteStateMachine<string>(new Handler(), "idle");

        // The handler throws from inside Handle. Update still returns normally, and the state that
        // was already set stays in place.
        machine.Update(new Message(_ => ("failing", new Named("throw"))));

        Assert.Equal("failing", machine.State);
    }

    private sealed record Message(Func<string, (string, IStateMachineEffect)> Step) : IStateMachineMessage<string>
    {
        public (string newState, IStateMachineEffect effect) Update(string state) => Step(state);
    }

    private sealed class Load : IStateMachineEffect;

    private sealed record Named(string Name) : IStateMachineEffect;

    private sealed class Handler : IStateMachineEffectHandler<string>
    {
        public List<IStateMachineEffect> Handled { get; } = [];

        public Task Handle(IStateMachineEffect effect, Action<IStateMachineMessage<string>> messagePipe)
        {
            Handled.Add(effect);
            if (effect is Load) messagePipe(new Message(_ => ("loaded", StateMachineEffect.None)));
            if (effect is Named { Name: "throw" }) throw new InvalidOperationException("effect failed");
            return Task.CompletedTask;
        }
    }
}
