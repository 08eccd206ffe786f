/*
 * Resets the license to a new UnloadedLicenseState and returns a LoadLicenseEffect built from the
 * current version as the follow-up effect. All other state is kept.
 */
using Dratanor.StateMachine;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class CancelLicenseMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            var licenseState = new UnloadedLicenseState();

            return (
                state.WithLicense(licenseState),
                new LoadLicenseEffect(state.Version.Current)
            );
        }
    }
}
