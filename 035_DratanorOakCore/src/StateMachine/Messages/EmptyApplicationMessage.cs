/*
 * Update returns the given state unchanged with StateMachineEffect.None, so dispatching it changes
 * nothing.
 */
using Dratanor.StateMachine;
using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class EmptyApplicationMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            return (state, StateMachineEffect.None);
        }
    }
}
