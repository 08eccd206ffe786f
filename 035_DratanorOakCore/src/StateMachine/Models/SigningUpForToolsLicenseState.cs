/*
 * License state holding the fingerprint and email address for a tools signup; both are stored
 * without null checks.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class SigningUpForToolsLicenseState : ILicenseState
{
    public SigningUpForToolsLicenseState(string fingerprint, string emailAddress)
    {
        Fingerprint = fingerprint;
        EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }

    public string Fingerprint { get; }
}
