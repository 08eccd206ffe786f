/*
 * States of the license view, grouped as email sign-in steps, license check outcomes, email change
 * and trial registration, account conditions, an unknown state and a fingerprint mismatch.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    public enum LicenseViewState
    {
        NoEmail,
        RequestingEmailLogin,
        WaitingForEmailConfirmation,

        CheckingForLicense,
        ValidLicense,
        InvalidLicense,
        NoLicense,
        ExpiredLicense,

        ChangeEmail,
        RegisterForTrial,

        Suspended,
        OutdatedLicense,

        Unknown,

        DifferentFingerprint,
    }
}
