/*
 * Sends each application state machine effect to a handler that is resolved at run time for the
 * effect's concrete type. Handle accepts only IApplicationEffect instances and passes them to
 * HandleEffect. It logs any failure instead of rethrowing it, so the returned task completes
 * normally. HandleEffect builds the closed handler interface type, asks the dependency factory for
 * an instance and calls that instance's Handle method through reflection.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.StateMachine;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using Dratanor.Logging;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public sealed class ApplicationStateEffectHandler : IStateMachineEffectHandler<ApplicationState>
    {
        private readonly IDependencyFactory _dependencyFactory;

        public ApplicationStateEffectHandler(IDependencyFactory dependencyFactory)
        {
            _dependencyFactory = Require.NotNull(dependencyFactory, nameof(dependencyFactory));
        }

        private async Task HandleEffect(IStateMachineEffect effect, Action<IStateMachineMessage<ApplicationState>> messagePipe)
        {
            // The interface is closed over the effect's exact runtime type, not its declared type.
            Type type = typeof(IApplicationStateEffectHandler<>).MakeGenericType(effect.GetType());
            object handler = _dependencyFactory.GetInstance(type);
            if (handler == null)
            {
                throw new InvalidOperationException($"Could not find handler for {effect.GetType()}");
            }

            // The method is found on the interface type and invoked on the resolved instance, and
            // the returned object is cast to Task and awaited. An exception thrown synchronously
            // inside Handle arrives wrapped in TargetInvocationException.
            await (Task) type.GetMethod(nameof(IApplicationStateEffectHandler<IApplicationEffect>.Handle)).Invoke(handler, new object[] { effect, messagePipe });
        }

        public async Task Handle(IStateMachineEffect effect, Action<IStateMachineMessage<ApplicationState>> messagePipe)
        {
            try
            {
                if (!(effect is IApplicationEffect))
                {
                    throw new NotSupportedException("Only effects of type IApplicationEffect is supported");
                }

                await HandleEffect(effect, messagePipe);
            }
            catch (Exception e)
            {
                // Every failure ends here, including unsupported effect types and missing
                // handlers, so callers never see a faulted task.
                Logger.Log(e);
            }
        }
    }
}
