/*
 * Carries out a start-process effect by launching the effect's file path with Process.Start; it
 * sends no message and, with no await, runs synchronously.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Dratanor.Oak.Core.StateMachine.Effects;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<StartProcessEffect>), false, "IApplicationStateEffectHandler")]
public sealed class StartProcessEffectHandler : IApplicationStateEffectHandler<StartProcessEffect>
{
    public async Task Handle(StartProcessEffect effect, Action<IApplicationMessage> messagePipe)
    {
        System.Diagnostics.Process.Start(effect.FilePath);
    }
}
