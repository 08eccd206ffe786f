/*
 * Holds the whole application snapshot as one immutable object: load progress, machine
 * fingerprint, version state, license state, user guide state, the current UI view, and timestamps
 * for the daily trigger, the last version check and the last license check. Each With method
 * builds a new instance that copies every field but one, so callers replace the state instead of
 * changing it. Every path runs through the single constructor and its null checks. A fresh state
 * comes from the second Create overload, which starts in Loading with an unloaded license and an
 * empty guide and UI.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Models.VersionStates;
using Dratanor.Oak.Core.StateMachine.Views;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Models;

public class ApplicationState
{
    /// <summary>
    /// Builds a state from ready-made parts and resets all three timestamps to DateTime.MinValue,
    /// the earliest possible DateTime, so any time recorded later compares greater.
    /// </summary>
    public static ApplicationState Create(
        ApplicationStateProgress progress,
        string fingerprint,
        VersionState version,
        ILicenseState licenseState,
        UserGuideState userGuide,
        ApplicationUiState ui)
    {
        return new ApplicationState(progress, fingerprint, version, licenseState, userGuide, ui, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
    }

    public static ApplicationState Create(
        string fingerprint,
        AppVersion currentVersion,
        ArchitectureType architecture,
        ReleaseTrackType releaseTrack,
        ReleaseTrackGroupPolicy releaseTrackGroupPolicy,
        InstallerVariant installerVariant,
        UpdateStrategy updateStrategy)
    {
        // Starting state: progress Loading, a VersionState built from the given version settings,
        // UnloadedLicenseState, and the Empty guide and UI states. The timestamps take
        // DateTime.MinValue, as in the other overload.
        return new ApplicationState(
            ApplicationStateProgress.Loading,
            fingerprint,
            VersionState.Create(
                currentVersion,
                architecture,
                releaseTrack,
                releaseTrackGroupPolicy,
                installerVariant,
                updateStrategy),
            new UnloadedLicenseState(),
            UserGuideState.Empty,
            ApplicationUiState.Empty,
            DateTime.MinValue,
            DateTime.MinValue,
            DateTime.MinValue);
    }

    /// <summary>
    /// Every factory and With method passes through here, so a null fingerprint, version, license
    /// state, user guide or UI throws ArgumentNullException. For example, WithLicense(null) throws
    /// rather than clearing the license. Progress and the timestamps are stored as given.
    /// </summary>
    public ApplicationState(
        ApplicationStateProgress progress,
        string fingerprint,
        VersionState version,
        ILicenseState licenseState,
        UserGuideState userGuide,
        ApplicationUiState ui,
        DateTime lastDailyTrigger,
        DateTime lastVersionCheck,
        DateTime lastLicenseCheck)
    {
        Progress = progress;
        Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
        Version = version ?? throw new ArgumentNullException(nameof(version));
        LicenseState = licenseState ?? throw new ArgumentNullException(nameof(licenseState));
        UserGuide = userGuide ?? throw new ArgumentNullException(nameof(userGuide));
        Ui = ui ?? throw new ArgumentNullException(nameof(ui));
        LastDailyTrigger = lastDailyTrigger;
        LastVersionCheck = lastVersionCheck;
        LastLicenseCheck = lastLicenseCheck;
    }

    public string Fingerprint { get; }

    public DateTime LastDailyTrigger { get; }

    public DateTime LastLicenseCheck { get; }

    public DateTime LastVersionCheck { get; }

    public ILicenseState LicenseState { get; }

    public ApplicationStateProgress Progress { get; }

    public ApplicationUiState Ui { get; }

    public UserGuideState UserGuide { get; }

    public VersionState Version { get; }

    /// <summary>
    /// Logs only progress, version, fingerprint and license state; the guide, UI and timestamps are
    /// left out.
    /// </summary>
    public override string ToString()
    {
        return $"{Progress}, {Version}, {Fingerprint}, {LicenseState}";
    }

    /// <summary>
    /// Returns a copy with only the daily trigger time replaced. This setter is public, while the
    /// two check-time setters below are internal to the assembly.
    /// </summary>
    public ApplicationState WithLastDailyTrigger(DateTime lastDailyTrigger)
    {
        return new ApplicationState(
            Progress,
            Fingerprint,
            Version,
            LicenseState,
            UserGuide,
            Ui,
            lastDailyTrigger,
            LastVersionCheck,
            LastLicenseCheck);
    }

    internal ApplicationState WithLastLicenseCheck(DateTime lastLicenseCheck)
    {
        return new ApplicationState(
            Progress,
            Fingerprint,
            Version,
            LicenseState,
            UserGuide,
            Ui,
            LastDailyTrigger,
            LastVersionCheck,
            lastLicenseCheck);
    }

    internal ApplicationState WithLastVersionCheck(DateTime lastVersionCheck)
    {
        return new ApplicationState(
            Progress,
            Fingerprint,
            Version,
            LicenseState,
            UserGuide,
            Ui,
            LastDailyTrigger,
            lastVersionCheck,
            LastLicenseCheck);
    }

    public ApplicationState WithLicense(ILicenseState license)
    {
        return new ApplicationState(
            Progress,
            Fingerprint,
            Version,
            license,
            UserGuide,
            Ui,
            LastDailyTrigger,
            LastVersionCheck,
            LastLicenseCheck);
    }

    public ApplicationState WithProgress(ApplicationStateProgress progress)
    {
        return new ApplicationState(
            progress,
            Fingerprint,
            Version,
            LicenseState,
            UserGuide,
            Ui,
            LastDailyTrigger,
            LastVersionCheck,
            LastLicenseCheck);
    }

    public ApplicationState WithUserGuide(UserGuideState userGuide)
    {
        return new ApplicationState(
            Progress,
            Fingerprint,
            Version,
            LicenseState,
            userGuide,
            Ui,
            LastDailyTrigger,
            LastVersionCheck,
            LastLicenseCheck);
    }

    public ApplicationState WithVersion(VersionState version)
    {
        return new ApplicationState(
            Progress,
            Fingerprint,
            version,
            LicenseState,
            UserGuide,
            Ui,
            LastDailyTrigger,
            LastVersionCheck,
            LastLicenseCheck);
    }

    /// <summary>
    /// Replaces the view by wrapping it in a new ApplicationUiState; passing an empty Maybe yields
    /// a UI state whose IsEmpty is true.
    /// </summary>
    public ApplicationState WithView(Maybe<IApplicationView> view)
    {
        return new ApplicationState(
            Progress,
            Fingerprint,
            Version,
            LicenseState,
            UserGuide,
            new ApplicationUiState(view),
            LastDailyTrigger,
            LastVersionCheck,
            LastLicenseCheck);
    }
}
