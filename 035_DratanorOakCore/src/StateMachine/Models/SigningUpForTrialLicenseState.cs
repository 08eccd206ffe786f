/*
 * License state holding the fingerprint and email address for a trial signup; both are stored
 * without null checks.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class SigningUpForTrialLicenseState : ILicenseState
{
    public SigningUpForTrialLicenseState(string fingerprint, string emailAddress)
    {
        Fingerprint = fingerprint;
        EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }

    public string Fingerprint { get; }
}
