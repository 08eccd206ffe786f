/*
 * Repeats the email login request for the address held in the waiting-for-auto-login state and
 * moves to LoggingInUserLicenseState; in any other license state, nothing changes and no effect is
 * issued.
 */
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class ResendAutoLoginMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            if (state.LicenseState is WaitingForAutoLoginLicenseState waitingState)
            {
                var newState = state.WithLicense(new LoggingInUserLicenseState());
                var effect = new RequestEmailLoginEffect(waitingState.EmailAddress);
                return (newState, effect);
            }
            return (state, StateMachineEffect.None);
        }
    }
}
