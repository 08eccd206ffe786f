/*
 * Immutable effect holding an email and a fingerprint. Unlike the other effects, its constructor
 * throws ArgumentNullException when either value is null.
 */
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Effects;

public sealed class DowngradeToReaderEffect : IApplicationEffect
{
    public DowngradeToReaderEffect(string email, string fingerprint)
    {
        Email = email ?? throw new ArgumentNullException(nameof(email));
        Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
    }

    public string Email { get; }
    public string Fingerprint { get; }
}
