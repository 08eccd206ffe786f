/*
 * Provides the None sentinel, which is recognised by reference, and Batch, which wraps several
 * effects into one immutable list that the machine runs in order.
 */
using System.Collections.Immutable;

namespace Dratanor.StateMachine;

public static class StateMachineEffect
{
    public static IStateMachineEffect None { get; } = new NoEffect();

    private class NoEffect : IStateMachineEffect;

    public static IStateMachineEffect Batch(
        params IStateMachineEffect[] effects) =>
            new BatchEffect(ImmutableArray.ToImmutableArray(effects));

    public class BatchEffect(ImmutableArray<IStateMachineEffect> effects)
    : IStateMachineEffect
    {
        public ImmutableArray<IStateMachineEffect> Effects { get; } = effects;
    }

}
