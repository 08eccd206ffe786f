/*
 * Manages global application state. It exposes the current ApplicationState along with change
 * streams for state and for UI operations. It also offers commands for loading, license and
 * version checks, account registration and login, trials, release track selection, update dialogs,
 * fingerprint updates and metric triggers.
 */
namespace Dratanor.Oak.Core
{
    using Dratanor.Oak.Core.StateMachine.Models;
    using Dratanor.Oak.Core.Positioning;
    using Dratanor.WebApi.Models;
    using Dratanor.WebApi.Models.UserGuide;
    using System;
    using System.Collections.Immutable;

    /// <summary>
    /// Interface defining a global state for the application.
    /// </summary>
    public interface IApplicationStateManager
    {
        ApplicationState State { get; }

        IObservable<ApplicationState> StateChanged { get; }

        /// <summary>
        /// Emits ApplicationStateUiOperation flags such as OpenRequiredDialog.
        /// </summary>
        IObservable<ApplicationStateUiOperation> UiStateChanged { get; }

        void Cancel();

        void CheckLicense();

        void CheckVersion();

        void Load();

        void RegisterAccountWithLicense(string inputFirstName, string inputLastName);

        void RequestAutoLogin(string emailAddress);

        void RequestMsssoLogin(
            string emailAddress, string firstName, string lastName, string accessToken);

        void ResendAutoLogin();

        void SetReleaseTrack(
            Dratanor.WebApi.Models.ReleaseTrackType value);

        void ShowUpdateInformationDialog();

        void StartTrial();

        /// <summary>
        /// Records a metric trigger with a caller-supplied timestamp and immutable key-value data.
        /// </summary>
        void Trigger(ActionMetricTrigger actionMetricTrigger, DateTime timestamp, IImmutableDictionary<string, string> triggerValues);

        void UpdateFingerprint();

        void UpdateVersion();
    }
}
