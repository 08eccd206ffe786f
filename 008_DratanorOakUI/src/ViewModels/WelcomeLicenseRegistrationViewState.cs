/*
 * Steps of the welcome and registration flow, from welcome through email registration, trial
 * sign-up and confirmation to license check and done.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    public enum WelcomeLicenseRegistrationViewState
    {
        Welcome,

        RegisterEmail,

        RegisterForTrial,

        RequestingEmailLogin,

        WaitingForEmailConfirmation,

        WaitingForEmailConfirmationInfo,

        CheckingForLicense,

        Done
    }
}
