/*
 * Passes the result of an external sign-in on to the login effect. The license state becomes
 * LoggingInUserLicenseState whatever it was before. MicrosoftLoginEffect receives the email,
 * names, access token and fingerprint.
 */
using System;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class SetMicrosoftLoginResponseMessage : IApplicationMessage
    {

        public string EmailAddress { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public string AccessToken { get; }
        public string Fingerprint { get; }

        public SetMicrosoftLoginResponseMessage(string emailAddress, string firstName, string lastName, string accessToken, string fingerprint)
        {
            AccessToken = accessToken ?? throw new ArgumentNullException(nameof(accessToken));
            // First and last name may be null. Only the access token, email and fingerprint are
            // checked, and a missing one throws ArgumentNullException.
            FirstName = firstName;
            LastName = lastName;
            EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
            Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            var newState = state.WithLicense(new LoggingInUserLicenseState());
            var effect = new MicrosoftLoginEffect(EmailAddress, FirstName, LastName, AccessToken, Fingerprint);
            return (newState, effect);
        }
    }
}
