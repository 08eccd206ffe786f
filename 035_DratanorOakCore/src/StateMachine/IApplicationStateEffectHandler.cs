/*
 * Handles one effect type async, sending messages back through messagePipe; the in modifier makes
 * the handler contravariant in TEffect.
 */
namespace Dratanor.Oak.Core.StateMachine;

public interface IApplicationStateEffectHandler<in TEffect> where TEffect : IApplicationEffect
{
    Task Handle(TEffect effect, Action<IApplicationMessage> messagePipe);
}
