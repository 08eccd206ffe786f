/*
 * Drops the current license by returning to UnloadedLicenseState and reloads it, so the next load
 * result passes LoadResultLicenseMessage's unloaded check.
 */
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Messages
{
    public sealed class ResetLicenseMessage : IApplicationMessage
    {
        public (ApplicationState, IStateMachineEffect) Update(ApplicationState state)
        {
            return (state.WithLicense(new UnloadedLicenseState()), new LoadLicenseEffect(state.Version.Current));
        }
    }
}
