/*
 * Shows the application's version and update state on a page and offers commands to check for,
 * install and restart into a new version. The constructor subscribes to the state manager's
 * StateChanged. Each new state is stored whole and every displayed property is recomputed from it
 * on read. Checking and updating call the state manager directly, while restarting runs a
 * RestartCommand through the command container.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    using System;
    using System.Windows.Input;
    using Dratanor.Library.Commands;
    using Dratanor.Library.Extensions;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Commands;
    using Dratanor.Oak.Core.StateMachine.Models;
    using Dratanor.Oak.Core.StateMachine.Models.VersionStates;

    /// <summary>
    /// The download center page of the settings screen (DownloadCenterDVM3 shows it at design time):
    /// the running version and the update the application's state holds, as an
    /// <see cref="UpdateVersionViewState"/>. The user checks for a new version, updates to the one
    /// available, and restarts once it is installed.
    /// </summary>
    public sealed class DownloadCenterVM : ViewModelBase, IViewable, IDisposable
    {
        /// <summary>
        /// Ended in Dispose; until then each state change reaches OnStateChanged.
        /// </summary>
        private readonly IDisposable _subscription;
        /// <summary>
        /// Null until the first state arrives, so every derived property has a fallback: null
        /// version texts, false, 0 and Default.
        /// </summary>
        private ApplicationState _state;

        public DownloadCenterVM(IApplicationStateManager applicationStateManager, IStatefulCommandHandlerContainer commands)
        {
            if (applicationStateManager == null) throw new ArgumentNullException(nameof(applicationStateManager));
            if (commands == null) throw new ArgumentNullException(nameof(commands));

            CheckVersion = new RelayCommand(applicationStateManager.CheckVersion);
            // Enabled only while the update is available, not while it is downloading, installing
            // or installed.
            Update = new RelayCommand(applicationStateManager.UpdateVersion, () => NewVersionAvailable);
            // Enabled only once the view state is Updated; the restart goes through the command
            // container, not the state manager.
            Restart = new RelayCommand(() => commands.Bake(new RestartCommand()).Execute(), () => State == UpdateVersionViewState.Updated);

            _subscription = applicationStateManager.StateChanged.Subscribe(OnStateChanged);
        }

        public ICommand CheckVersion { get; }

        public string CurrentVersion => _state?.Version.Current.ToVersion().ToDisplay();

        /// <summary>
        /// The version available, being downloaded or installed, or installed.
        /// </summary>
        public string NewVersion => _state?.Version.Update switch
        {
            UpdateAvailableVersionState x => x.Available.ReleaseVersion?.ToString(),
            DownloadingVersionState x => x.Downloading.ReleaseVersion?.ToString(),
            InstallingVersionState x => x.Installing.ReleaseVersion?.ToString(),
            UpdatedVersionState x => x.Installed.ReleaseVersion?.ToString(),
            _ => null,
        };

        public bool NewVersionAvailable => _state?.Version.Update is UpdateAvailableVersionState;

        /// <summary>
        /// The download's progress in percent.
        /// </summary>
        public int Percentage => (_state?.Version.Update as DownloadingVersionState)?.Percentage ?? 0;

        public ICommand Restart { get; }

        /// <summary>
        /// Arms are tried in order, so a disabled update strategy shows UpdateNotAllowed whatever
        /// the update state is; an available update falls to Default, as a missing state does.
        /// </summary>
        public UpdateVersionViewState State => _state?.Version switch
        {
            { UpdateStrategy: UpdateStrategy.Disabled } => UpdateVersionViewState.UpdateNotAllowed,
            { Update: DownloadingVersionState } => UpdateVersionViewState.Downloading,
            { Update: InstallingVersionState } => UpdateVersionViewState.Installing,
            { Update: UpdatedVersionState } => UpdateVersionViewState.Updated,
            _ => UpdateVersionViewState.Default,
        };

        public ICommand Update { get; }

        public void Dispose() => _subscription.Dispose();

        /// <summary>
        /// Each derived property reads _state, so each one is announced after the field is
        /// replaced.
        /// </summary>
        private void OnStateChanged(ApplicationState state)
        {
            _state = state;
            OnPropertyChanged(nameof(CurrentVersion));
            OnPropertyChanged(nameof(NewVersion));
            OnPropertyChanged(nameof(NewVersionAvailable));
            OnPropertyChanged(nameof(Percentage));
            OnPropertyChanged(nameof(State));
        }
    }
}
