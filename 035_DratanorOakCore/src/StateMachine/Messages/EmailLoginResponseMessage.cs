/*
 * Handles a login response: the license state becomes waiting-for-auto-login for this machine and
 * email, replacing any existing license state, and an AuthenticateUserEffect is emitted with the
 * fingerprint and received token.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;



namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class EmailLoginResponseMessage : IApplicationMessage
    {
        public EmailLoginResponseMessage(string emailAddress, string token)
        {
            EmailAddress = emailAddress;
            Token = token;
        }

        public string EmailAddress { get; }

        public string Token { get; }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            var newLicenseState = new WaitingForAutoLoginLicenseState(state.Fingerprint, EmailAddress);

            // The token goes only into the effect; it is not kept in state.
            return (state.WithLicense(newLicenseState), new AuthenticateUserEffect(state.Fingerprint, Token));
        }
    }
}
