/*
 * License state that carries just an email address, stored unchecked.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class RegisterForTrialLicenseState : ILicenseState
{
    public RegisterForTrialLicenseState(string emailAddress)
    {
        EmailAddress = emailAddress;
    }

    public string EmailAddress { get; }
}
