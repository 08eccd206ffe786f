/*
 * Steps of starting or upgrading a trial, its outcome, and an invalid application state.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    public enum TrialUpgradeLicenseViewState
    {
        StartTrial,
        UpgradeTrial,
        TrialHasStarted,
        TrialCouldNotBeStarted,

        InvalidApplicationState,
    }
}
