/*
 * Immutable effect that asks for a version check using the current app version and architecture.
 * Authentication is optional.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Effects;

public sealed class CheckVersionEffect : IApplicationEffect
{
    public CheckVersionEffect(Maybe<MachineGrantAuthentication> authentication, AppVersion version, ArchitectureType architecture)
    {
        Authentication = authentication;
        Version = version;
        Architecture = architecture;
    }

    public ArchitectureType Architecture { get; }
    /// <summary>
    /// TimeLicenseMessage leaves this empty when the license state is not a LicenseState, so the
    /// check can run without a user.
    /// </summary>
    public Maybe<MachineGrantAuthentication> Authentication { get; }
    public AppVersion Version { get; }
}
