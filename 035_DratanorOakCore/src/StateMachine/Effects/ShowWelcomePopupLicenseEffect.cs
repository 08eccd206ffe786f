/*
 * A data-free marker effect that implements IApplicationEffect.
 */
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Effects
{
    public sealed class ShowWelcomePopupLicenseEffect : IApplicationEffect
    {
    }
}
