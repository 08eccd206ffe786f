/*
 * Immutable effect holding a fingerprint and a partial token, stored exactly as passed with no
 * null checks, for whichever handler runs it.
 */
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Effects;

public sealed class AuthenticateUserEffect : IApplicationEffect
{
    public AuthenticateUserEffect(string fingerprint, string partialToken)
    {
        Fingerprint = fingerprint;
        PartialToken = partialToken;
    }

    public string Fingerprint { get; }
    public string PartialToken { get; }
}
