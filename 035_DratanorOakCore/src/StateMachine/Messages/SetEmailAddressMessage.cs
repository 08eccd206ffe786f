/*
 * Starts an email login for the given address from any license state: the license becomes
 * LoggingInUserLicenseState and RequestEmailLoginEffect sends the request. The constructor throws
 * on a null address.
 */
using System;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class SetEmailAddressMessage : IApplicationMessage
    {

        public string EmailAddress { get; }

        public SetEmailAddressMessage(string emailAddress)
        {
            EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            var newState = state.WithLicense(new LoggingInUserLicenseState());
            var effect = new RequestEmailLoginEffect(EmailAddress);
            return (newState, effect);
        }
    }
}
