/*
 * Models one license unit: its capability flags, signature, renew-before tick count, plan
 * information and validation state. GetValidatedCapabilities hands out the flags only while the
 * state is Valid. Both time-left methods return zero for Expired or OutOfDate before they read the
 * end date. Otherwise the end date comes from the type of the plan information, with
 * DateTime.MaxValue for tools or unrecognised types. WithValidationState copies every other field.
 */
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Models;

public class LicenseUnitState : ILicenseUnitState
{
    public LicenseUnitState(
        long renewBefore,
        LicenseCapability capabilities,
        string signature,
        ILicenseUnitInformation information,
        LicenseValidationState validationState)
    {
        RenewBefore = renewBefore;
        Capabilities = capabilities;
        Signature = signature;
        Information = information;
        ValidationState = validationState;
    }

    public LicenseCapability Capabilities { get; }

    public ILicenseUnitInformation Information { get; }

    public long RenewBefore { get; }

    public string Signature { get; }

    public LicenseValidationState ValidationState { get; }

    /// <summary>
    /// Uses Expires for trial and free plans and PaidUntil for subscriptions.
    /// </summary>
    private DateTime GetLicenseEndDate()
    {
        switch (Information)
        {
            case PersonalTrialLicenseUnitInformation personalTrial:
                return personalTrial.Expires;
            case BusinessTrialAdminLicenseUnitInformation businessTrialAdmin:
                return businessTrialAdmin.Expires;
            case BusinessTrialMemberLicenseUnitInformation businessTrialMember:
                return businessTrialMember.Expires;
            case PersonalFreeLicenseUnitInformation personalFree:
                return personalFree.Expires;
            case BusinessFreeLicenseUnitInformation businessFree:
                return businessFree.Expires;
            case PersonalSubscriptionLicenseUnitInformation personalSubscription:
                return personalSubscription.PaidUntil;
            case BusinessSubscriptionLicenseUnitInformation businessSubscription:
                return businessSubscription.PaidUntil;
            case UnknownLicenseUnitInformation:
                return DateTime.UtcNow; // Treat as expired
            case PersonalToolsLicenseUnitInformation:
            default:
                return DateTime.MaxValue;
        }
    }

    /// <summary>
    /// Rounds the remaining time to whole days. If the end is 0.0005 days away it returns 0; 1.2
    /// days gives 1 and 2.6 gives 3. 2.5 gives 2, because Math.Round rounds halves to even.
    /// </summary>
    public int CalculateDaysLeft(DateTime timestamp)
    {
        if (ValidationState == LicenseValidationState.Expired)
        {
            return 0;
        }

        if (ValidationState == LicenseValidationState.OutOfDate)
        {
            return 0;
        }

        var endDate = GetLicenseEndDate();
        var difference = (endDate - timestamp).TotalDays;

        if (difference <= 0.001)
        {
            return 0;
        }

        // Any gap above the 0.001 threshold and under 1.5 days returns 1, so a few hours left show
        // as one day rather than rounding down to zero.
        if (difference < 1.5)
        {
            return 1;
        }

        return (int) Math.Round(difference);
    }

    /// <summary>
    /// TimeSpan.Days and Hours are truncated parts of the span, so 2 days 5.5 hours gives (2, 5).
    /// Minus 3 hours gives Days 0 and Hours -3, which is clamped to (0, 0). Days alone can still be
    /// negative once the end is more than a day past.
    /// </summary>
    public (int Days, int Hours) CalculateTimeLeft(DateTime timestamp)
    {
        if (ValidationState == LicenseValidationState.Expired)
        {
            return (0, 0);
        }

        if (ValidationState == LicenseValidationState.OutOfDate)
        {
            return (0, 0);
        }

        var endDate = GetLicenseEndDate();
        var time = endDate - timestamp;

        var days = time.Days;
        var hours = Math.Max(time.Hours, 0);
        return (days, hours);
    }

    public LicenseCapability GetValidatedCapabilities()
    {
        switch (ValidationState)
        {
            case LicenseValidationState.OutOfDate:
            case LicenseValidationState.Expired:
                return default;
            case LicenseValidationState.Valid:
                return Capabilities;
            default:
                return default;
        }
    }

    public bool IsTrial()
    {
        return Information is PersonalTrialLicenseUnitInformation or BusinessTrialAdminLicenseUnitInformation or BusinessTrialMemberLicenseUnitInformation;
    }

    public override string ToString()
    {
        return
            $"[LicenseUnitState ({ValidationState})] RenewBefore: {new DateTime(RenewBefore, DateTimeKind.Utc)} Capability: {Capabilities} Information: {Information}";
    }

    public LicenseUnitState WithValidationState(LicenseValidationState validationState)
    {
        return new(
            RenewBefore,
            Capabilities,
            Signature,
            Information,
            validationState);
    }
}
