/*
 * Handles a login reply saying no account exists for the email address. The Tools installer
 * variant moves straight to signing up for tools with the machine fingerprint and issues
 * SignUpForToolsEffect. Any other variant switches to the trial registration state, which waits
 * for names and issues no effect yet.
 */
using System;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class NoAccountEmailLoginResponseMessage : IApplicationMessage
    {
        public string EmailAddress { get; }

        public NoAccountEmailLoginResponseMessage(string emailAddress)
        {
            EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {

            if (state.Version.InstallerVariant == InstallerVariant.Tools)
            {
                var licenseState = new SigningUpForToolsLicenseState(state.Fingerprint, EmailAddress);
                var effect = new SignUpForToolsEffect(EmailAddress);
                state = state.WithLicense(licenseState);
                return (state, effect);
            }

            return (state.WithLicense(new RegisterForTrialLicenseState(EmailAddress)), StateMachineEffect.None);
        }
    }
}
