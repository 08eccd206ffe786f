/*
 * Cancel message for the license state machine. From WaitingForAutoLoginLicenseState it moves to
 * an unloaded state that keeps the fingerprint and requests a LoadLicenseEffect. From any other
 * state it returns the same state and no effect.
 */
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;
using Dratanor.Oak.Core.Licensing.Effects;

namespace Dratanor.Oak.Core.Licensing.Messages
{
    public sealed class CancelLicenseMessage : ILicenseMessage
    {
        public (ILicenseState, IStateMachineEffect) Update(ILicenseState state)
        {
            switch (state)
            {
                case WaitingForAutoLoginLicenseState waitingForAutoLoginLicenseState:

                    // UnloadedLicenseState throws ArgumentNullException if the waiting state's
                    // fingerprint is null.
                    return (new UnloadedLicenseState(waitingForAutoLoginLicenseState.Fingerprint), new LoadLicenseEffect());

                default:
                    return (state, StateMachineEffect.None);
            }
        }
    }
}
