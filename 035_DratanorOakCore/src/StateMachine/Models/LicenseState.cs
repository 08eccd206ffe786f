/*
 * Pairs a user account with a license unit and a manual flag; only the unit is null-checked. The
 * With methods return new instances that change one field and leave the original untouched.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public sealed class LicenseState : ILicenseState
{
    public LicenseState(UserAccount account, ILicenseUnitState licenseUnitState, bool manual)
    {
        Account = account;
        LicenseUnitState = licenseUnitState ?? throw new ArgumentNullException(nameof(licenseUnitState));
        Manual = manual;
    }

    public UserAccount Account { get; }

    public ILicenseUnitState LicenseUnitState { get; }

    public bool Manual { get; }

    public override string ToString()
    {
        return $"[LicenseState] User: {Account} LicenseUnitState: {LicenseUnitState} Manual: {Manual}";
    }

    public LicenseState WithLicenseUnitState(ILicenseUnitState licenseUnitState)
    {
        return new(Account, licenseUnitState, Manual);
    }

    public LicenseState WithManual(bool manual)
    {
        return new(Account, LicenseUnitState, manual);
    }
}
