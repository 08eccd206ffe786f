/*
 * Requests a version check only from the up-to-date or update-available phases, emitting a
 * CheckVersionEffect with the current version, architecture and, when logged in, machine
 * credentials; every other update phase yields no effect, and the state itself is never changed
 * here.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.StateMachine;
using System;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class CheckVersionMessage : IApplicationMessage
    {
        /// <summary>
        /// Empty unless a LicenseState is present, so the effect is still emitted without a
        /// logged-in account.
        /// </summary>
        private Maybe<MachineGrantAuthentication> GetMachineGrantAuthentication(ApplicationState state)
        {
            if (state.LicenseState is LicenseState licenseState)
            {
                return new MachineGrantAuthentication(state.Fingerprint, licenseState.Account.Email);
            }
            return Maybe<MachineGrantAuthentication>.Empty;
        }
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {            
            switch (state.Version.Update)
            {
                case VersionUpToDate:
                case UpdateAvailableVersionState:
                    return (state, new CheckVersionEffect(GetMachineGrantAuthentication(state), state.Version.Current, state.Version.Architecture));
            }

            return (state, StateMachineEffect.None);
        }
    }
}
