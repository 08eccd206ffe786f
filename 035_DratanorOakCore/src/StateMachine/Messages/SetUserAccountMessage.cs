/*
 * Records a signed-in user account and starts fetching its license unit. The license becomes a
 * LicenseState whose unit is FetchingLicenseUnitState wrapping NoLicenseUnitState, so the account
 * has no unit until the fetch returns. Progress becomes Loading. FetchLicenseUnitEffect uses the
 * message's fingerprint, not the one in the state.
 */
using System;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class SetUserAccountMessage : IApplicationMessage
    {

        public string EmailAddress { get; }
        public string Fingerprint { get; }
        /// <summary>
        /// Stored unchanged as the LicenseState manual flag.
        /// </summary>
        public bool Manual { get; }
        public string Name { get; }

        public SetUserAccountMessage(string fingerprint, string emailAddress, string name, bool manual)
        {
            Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
            EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
            Name = name;
            Manual = manual;
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            var licenseState = new LicenseState(new UserAccount(EmailAddress, Name), new FetchingLicenseUnitState(new NoLicenseUnitState()), Manual);
            state = state.WithLicense(licenseState).WithProgress(ApplicationStateProgress.Loading);
            var effect = new FetchLicenseUnitEffect(Fingerprint, EmailAddress);
            return (state, effect);
        }
    }
}
