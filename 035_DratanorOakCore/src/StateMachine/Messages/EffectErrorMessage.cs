/*
 * Handles a failed effect, which is named by its type. Update rewinds an in-flight license unit
 * fetch: when the license is a LicenseState whose unit state is a FetchingLicenseUnitState, that
 * unit state is replaced by its FromState. Any other license or unit state passes through
 * unchanged. Progress that is Upgrading drops back to Running, other progress values are kept, and
 * no follow-up effect is issued.
 */
using Dratanor.StateMachine;
using Dratanor.Library.Functional;
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Models;
using System;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public class EffectErrorMessage : IApplicationMessage
    {
        public EffectErrorMessage(Type type)
        {
            EffectType = type;
        }

        public Type EffectType { get; }

        ILicenseState ResolveLicenseState(ILicenseState state)
        {
            if (state is LicenseState licenseState)
            {
                return ResolveLicenseUnitState(licenseState.LicenseUnitState).Pipe(licenseState.WithLicenseUnitState);
            }
            return state;
        }

        ILicenseUnitState ResolveLicenseUnitState(ILicenseUnitState state)
        {
            if (state is FetchingLicenseUnitState fetchingLicenseUnitState)
            {
                return fetchingLicenseUnitState.FromState;
            }
            return state;
        }

        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            state = ResolveLicenseState(state.LicenseState).Pipe(state.WithLicense);
            if (state.Progress == ApplicationStateProgress.Upgrading)
            {
                state = state.WithProgress(ApplicationStateProgress.Running);
            }

            return (state, StateMachineEffect.None);
        }
    }
}
