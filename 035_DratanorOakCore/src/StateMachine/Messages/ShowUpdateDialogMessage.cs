/*
 * Returns a ShowUpdatePopupEffect only when the version's update state is an
 * UpdateAvailableVersionState, and otherwise no effect. The application state is returned
 * unchanged in both cases.
 */
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class ShowUpdateDialogMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.Version.Update is UpdateAvailableVersionState)
            {
                return (state, new ShowUpdatePopupEffect());
            }
            return (state, StateMachineEffect.None);
        }
    }
}
