using System.Collections.Immutable;

namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Reports the user guide items the user has seen.
/// </summary>
public sealed class ReportUserGuideEffect : IApplicationEffect
{
    public ReportUserGuideEffect(string email, string fingerprint, ImmutableHashSet<string> consumed)
    {
        Email = email;
        Fingerprint = fingerprint;
        Consumed = consumed;
    }

    public string Email { get; }
    public string Fingerprint { get; }
    public ImmutableHashSet<string> Consumed { get; }
}
