/*
 * Carries the email, machine fingerprint and target release track for a track change. The
 * constructor stores them as given, with no checks.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Moves the user to another release track.
/// </summary>
public sealed class SetReleaseTrackEffect : IApplicationEffect
{
    public SetReleaseTrackEffect(string email, string fingerprint, ReleaseTrackType track)
    {
        Email = email;
        Fingerprint = fingerprint;
        Track = track;
    }

    public string Email { get; }
    public string Fingerprint { get; }
    public ReleaseTrackType Track { get; }
}
