/*
 * Effect asking for the license unit of a fingerprint and email. TimeLicenseMessage returns it
 * once the license check is over twelve hours old.
 */
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.StateMachine.Effects;

public sealed class FetchLicenseUnitEffect : IApplicationEffect
{
    public FetchLicenseUnitEffect(string fingerprint, string emailAddress)
    {
        Fingerprint = fingerprint;
        EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }
    public string Fingerprint { get; }
}
