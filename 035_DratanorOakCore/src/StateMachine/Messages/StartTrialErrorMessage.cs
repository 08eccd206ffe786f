/*
 * Moves progress from Upgrading back to Running; any other progress value is left as it is, and no
 * effect is issued.
 */
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public class StartTrialErrorMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.Progress == ApplicationStateProgress.Upgrading)
            {
                state = state.WithProgress(ApplicationStateProgress.Running);
            }
            return (state, StateMachineEffect.None);
        }
    }
}
