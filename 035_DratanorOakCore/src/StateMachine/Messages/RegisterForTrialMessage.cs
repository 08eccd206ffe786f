/*
 * Starts trial sign-up once the user's first and last names are given. The email address comes
 * from the earlier RegisterForTrialLicenseState, so the message acts only in that state. In any
 * other state, nothing changes and no effect runs.
 */
using System;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class RegisterForTrialMessage : IApplicationMessage
    {

        public string FirstName { get; }        
        public string LastName { get; }

        public RegisterForTrialMessage(string firstName, string lastName)
        {
            FirstName = firstName ?? throw new ArgumentNullException(nameof(firstName));
            LastName = lastName ?? throw new ArgumentNullException(nameof(lastName));
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            // The state switches to signing up before SignUpForTrialEffect is returned, so a
            // second message sent in the meantime no longer matches and sends nothing.
            if (state.LicenseState is RegisterForTrialLicenseState registerState)
            {
                var signingUpState = new SigningUpForTrialLicenseState(state.Fingerprint, registerState.EmailAddress);
                var effect = new SignUpForTrialEffect(registerState.EmailAddress, FirstName, LastName);
                state = state.WithLicense(signingUpState);
                return (state, effect);
            }
            return (state, StateMachineEffect.None);
        }
    }
}
