/*
 * Builds a FiniteStateMachine over ApplicationState whose effects go to EffectRecorder. Messages
 * change the state and return effects. The recorder runs the licence load through the real
 * LoadLicenseEffectHandler, which reads the stored licence from the fake Environment and the
 * update record from the installer's settings, then verifies the signature, and it keeps every
 * other effect for the assertions. Some tests call a message's Update on a state directly, which
 * returns the new state and its effect without running any handler.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Licensing;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.StateMachine;
using Dratanor.Oak.Core.StateMachine.EffectHandlers;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi.Models;
using Dratanor.Library.Net;
using ArchitectureType = Dratanor.Oak.Core.StateMachine.Models.ArchitectureType;
using LicenseState = Dratanor.Oak.Core.StateMachine.Models.LicenseState;
using Xunit;

namespace Dratanor.Tests.OakCore.App;

public class LicenseStateMachineTests
{
    /// <summary>
    /// This is the machine fingerprint. A stored licence whose fingerprint differs, such as
    /// "machine-2" below, is not used.
    /// </summary>
    private const string Machine = "machine-1";
    /// <summary>
    /// This is the version that the machine and Environment report as running.
    /// </summary>
    private static readonly AppVersion s_version = new(2025, 3, "r", 0, 4000);

    /// <summary>
    /// The Manual update strategy here is what makes a found update only announced in the last
    /// test.
    /// </summary>
    private static FiniteStateMachine<ApplicationState> CreateMachine(EffectRecorder recorder) =>
        new(recorder, ApplicationState.Create(Machine, s_version, ArchitectureType.X64, ReleaseTrackType.Stable,
            ReleaseTrackGroupPolicy.None, InstallerVariant.Pro, UpdateStrategy.Manual));

    [Fact]
    public void AStoredLicenceWhoseSignatureDoesNotVerifyGrantsNothingAndIsFetchedAgain()
    {
        // The licence has the right machine and user, but its signature does not verify.
        var stored = new StoredLicenseData(Machine, "user@example.test", "User", DateTime.UtcNow.AddDays(30).Ticks,
            Convert.ToBase64String(new byte[128]), (int)(LicenseCapability.Edit | LicenseCapability.Create),
            new PersonalToolsLicenseUnitInformation(false));
        var recorder = new EffectRecorder
        {
            LoadLicense = new LoadLicenseEffectHandler(new Environment(stored), Installer(new Settings()), new LicenseVerification())
        };
        var machine = CreateMachine(recorder);

        // The load effect goes through the real handler, which sends its result back to the
        // machine through messagePipe.
        machine.Update(new LoadLicenseMessage());

        var license = Assert.IsType<LicenseState>(machine.State.LicenseState);
        Assert.Equal("user@example.test", license.Account.Email);
        // The account is kept, but the licence unit is dropped, so no capability is granted.
        Assert.IsType<NoLicenseUnitState>(license.LicenseUnitState);
        Assert.False(machine.State.HasLicenseCapability(LicenseCapability.Edit));
        // The only other effect is a new fetch, made with this machine's fingerprint.
        var fetch = Assert.IsType<FetchLicenseUnitEffect>(Assert.Single(recorder.Handled));
        Assert.Equal(Machine, fetch.Fingerprint);
    }

    [Fact]
    public async Task AnUpdateRecordedBeforeItsInstallationIsReadWithTheLicenceAtTheNextStart()
    {
        // The same settings object is given to both installers below. That is how the update
        // recorded at install time reaches the licence load at the next start.
        var settings = new Settings();
        var notes = ImmutableArray.Create(new VersionReleaseNote("2025.3", new DateTime(2025, 3, 1), "Faster charts"));
        // This path is never executed, because the fake process manager only records the start
        // info.
        var updater = Path.Combine(Path.GetTempPath(), "dratanor-updater-" + Guid.NewGuid().ToString("N"));
        var started = new List<System.Diagnostics.ProcessStartInfo>();
        var installer = Installer(settings, started);
        // The runner path is set before the install, since the process started below uses it.
        installer.SetRunnerPath(updater);
        var install = new InstallUpdateEffectHandler(installer);
        var update = new UpdateVersionInformation(new ReleaseVersion(new VersionNumber(2025, 3, "r", 0), new BuildIdentifier(4000)),
            "https://example.test/setup.msi", notes, "sum", "https://example.test/updater.exe", "usum", "runner");
        var older = new AppVersion(2025, 2, "r", 0, 3000);

        // The install effect names the older version the update starts from. The message pipe is
        // ignored.
        await install.Handle(new InstallUpdateEffect("setup.msi", older, update), _ => { });

        Assert.Equal(updater, Assert.Single(started).FileName);
        // The runner gets the installer file and a version string, which equals the current
        // version and is also the update's version here.
        Assert.Equal(["setup.msi", s_version.ToString()], started[0].ArgumentList);
        var recorder = new EffectRecorder
        {
            LoadLicense = new LoadLicenseEffectHandler(new Environment(StoredLicenseData.Empty), Installer(settings), new LicenseVerification())
        };
        var machine = CreateMachine(recorder);
        machine.Update(new LoadLicenseMessage());
        // At the next start the load finds the recorded update and shows the after-update view,
        // which holds the version updated from and its release notes.
        var view = Assert.IsType<Dratanor.Oak.Core.StateMachine.Views.AfterUpdateInformationView>(machine.State.Ui.View.Value);
        Assert.Equal(older, view.Meta.From);
        Assert.Equal("Faster charts", Assert.Single(view.Meta.ReleaseNotes).Notes);
    }

    [Fact]
    public void ALicenceStoredOnAnotherMachineOrWithoutUserIsNotUsed()
    {
        // Stored on "machine-2", the licence does not match this machine.
        var other = new LoadResultLicenseMessage(new StoredLicenseData("machine-2", "user@example.test", null, 1L, "c2ln", 32, null),
            Maybe<VersionUpdateMeta>.Empty, new LicenseVerification());
        // Empty stored data has no user.
        var none = new LoadResultLicenseMessage(StoredLicenseData.Empty, Maybe<VersionUpdateMeta>.Empty, new LicenseVerification());
        var state = CreateMachine(new EffectRecorder()).State;

        // Update returns the new state and an effect, and only the state is checked.
        Assert.IsType<FingerprintMismatchLicenseState>(other.Update(state).Item1.LicenseState);
        Assert.IsType<NoUserLicenseState>(none.Update(state).Item1.LicenseState);
    }

    [Fact]
    public void AFetchedLicenceIsStoredAndGrantsItsCapabilitiesOnlyUntilItMustBeRenewed()
    {
        var recorder = new EffectRecorder();
        var machine = CreateMachine(recorder);
        var renewBefore = new DateTime(2030, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The user account has to be set before a licence result can be attached to it.
        machine.Update(new SetUserAccountMessage(Machine, "user@example.test", "User", true));

        machine.Update(new LicenseResultMessage(new LicenseResult(LicenseCapability.Edit | LicenseCapability.Create,
            renewBefore.Ticks, "signature", new PersonalToolsLicenseUnitInformation(false))));

        // The licence is saved, but no capability is granted until the current time is known.
        Assert.False(machine.State.HasLicenseCapability(LicenseCapability.Edit));
        // The save carries the very LicenseState the machine now holds, and the time request
        // follows as the last effect.
        var save = Assert.IsType<SaveLicenseEffect>(recorder.Handled[^2]);
        Assert.Same(machine.State.LicenseState, save.SessionState.LicenseState);
        Assert.IsType<RequestTimeEffect>(recorder.Handled[^1]);

        machine.Update(new TimeLicenseMessage(renewBefore.AddDays(-1)));
        // A day before renewal the licence grants exactly its own capabilities, Edit and Create,
        // and not Export.
        Assert.True(machine.State.HasLicenseCapability(LicenseCapability.Edit | LicenseCapability.Create));
        Assert.False(machine.State.HasLicenseCapability(LicenseCapability.Export));

        machine.Update(new TimeLicenseMessage(renewBefore.AddDays(1)));
        // A day after renewBefore the licence is out of date and grants nothing.
        Assert.False(machine.State.HasLicenseCapability(LicenseCapability.Edit));
        Assert.Equal(LicenseValidationState.OutOfDate,
            Assert.IsType<LicenseUnitState>(Assert.IsType<LicenseState>(machine.State.LicenseState).LicenseUnitState).ValidationState);
    }

    [Fact]
    public void AFailedFetchKeepsTheLicenceHeldBeforeIt()
    {
        var machine = CreateMachine(new EffectRecorder());
        var renewBefore = DateTime.UtcNow.AddDays(10);
        machine.Update(new SetUserAccountMessage(Machine, "user@example.test", "User", true));
        machine.Update(new LicenseResultMessage(new LicenseResult(LicenseCapability.Edit, renewBefore.Ticks, "signature",
            new PersonalToolsLicenseUnitInformation(false))));
        machine.Update(new TimeLicenseMessage(DateTime.UtcNow));

        machine.Update(new CheckLicenseMessage());
        // A check moves the licence unit into the fetching state.
        Assert.IsType<FetchingLicenseUnitState>(Assert.IsType<LicenseState>(machine.State.LicenseState).LicenseUnitState);
        machine.Update(new LicenseErrorResultMessage());

        // The error restores the licence unit held before the fetch, with its capability.
        Assert.IsType<LicenseUnitState>(Assert.IsType<LicenseState>(machine.State.LicenseState).LicenseUnitState);
        Assert.True(machine.State.HasLicenseCapability(LicenseCapability.Edit));
    }

    [Fact]
    public void AnUpdateOnAManualTrackIsAnnouncedAndOnAnAutomaticOneDownloaded()
    {
        var update = new UpdateVersionInformation(new ReleaseVersion(new VersionNumber(2025, 4, "r", 0), new BuildIdentifier(4100)),
            "https://example.test/setup.msi", ImmutableArray<VersionReleaseNote>.Empty, "sum",
            "https://example.test/updater.exe", "usum", "runner");
        // The state is set to Running progress before the version result arrives.
        var state = CreateMachine(new EffectRecorder()).State.WithProgress(ApplicationStateProgress.Running);
        var message = new VersionResultMessage(ReleaseTrackType.Stable, ReleaseTrackGroupPolicy.None, update);

        // On the manual track the update is marked available and announced through a batch of
        // effects.
        var (manual, announced) = message.Update(state);
        var (automatic, download) = message.Update(state.WithVersion(state.Version.WithAllowUpdates(UpdateStrategy.Automatic)));

        Assert.IsType<Dratanor.Oak.Core.StateMachine.Models.VersionStates.UpdateAvailableVersionState>(manual.Version.Update);
        Assert.IsType<StateMachineEffect.BatchEffect>(announced);
        Assert.IsType<Dratanor.Oak.Core.StateMachine.Models.VersionStates.DownloadingVersionState>(automatic.Version.Update);
        // On the automatic track the download starts with the same update information instance.
        Assert.Same(update, Assert.IsType<DownloadUpdateEffect>(download).Information);
    }

    /// <summary>Runs the licence load through its handler and records every other effect.</summary>
    private sealed class EffectRecorder : IStateMachineEffectHandler<ApplicationState>
    {
        /// <summary>
        /// This is left null when a test never loads a licence. Only LoadLicenseEffect uses it.
        /// </summary>
        public LoadLicenseEffectHandler LoadLicense { get; init; }

        /// <summary>
        /// Effects are kept in the order the machine produced them, so tests can index from the
        /// end.
        /// </summary>
        public List<IStateMachineEffect> Handled { get; } = [];

        public Task Handle(IStateMachineEffect effect, Action<IStateMachineMessage<ApplicationState>> messagePipe)
        {
            if (effect is LoadLicenseEffect load)
            {
                // The licence load goes to the real handler and is not recorded.
                return LoadLicense.Handle(load, messagePipe);
            }

            Handled.Add(effect);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Every value is fixed except the stored licence, and StoreLicense discards what it receives.
    /// </summary>
    private sealed class Environment(StoredLicenseData stored) : IEnvironment
    {
        public ArchitectureType Architecture => ArchitectureType.X64;
        public UpdateStrategy AllowUpdates => UpdateStrategy.Manual;
        public string ClientId => "client";
        public InstallerVariant InstallerVariant => InstallerVariant.Pro;
        public bool InstalledPerMachine => false;
        public string SystemContentFolder => "";
        public string UserContentFolder => "";
        public IEnumerable<string> GetContentFolders() => [];
        public AppVersion GetCurrentVersion() => s_version;
        public string GetMachineFingerprint() => Machine;
        public ReleaseTrackType GetReleaseTrack() => ReleaseTrackType.Stable;
        public string GetSessionId() => "session";
        public StoredLicenseData GetStoredLicense() => stored;
        public Maybe<string> GetUserContentFolder() => Maybe<string>.Empty;
        public void SetReleaseTrack(ReleaseTrackType track) { }
        public void StoreLicense(StoredLicenseData licenseData) { }
    }

    /// <summary>The settings kept between runs, in memory.</summary>
    private sealed class Settings : IKeyValueStore
    {
        private readonly Dictionary<string, string> _values = new();
        /// <summary>
        /// A key that was never set reads as null.
        /// </summary>
        public string Get(string key) => _values.TryGetValue(key, out var value) ? value : null;
        public void Set(string key, string value) => _values[key] = value;
    }

    /// <summary>The installer service as the add-in registers it; the processes it would start are noted.</summary>
    private static InstallerService Installer(Settings settings, List<System.Diagnostics.ProcessStartInfo> started = null) =>
        new(Dratanor.Tests.PowerPoint.FakeHost.Create<IDownloadFileClient>(), settings,
            Dratanor.Tests.PowerPoint.FakeHost.Create<Dratanor.Library.Diagnostics.IOsProcessManager>(
                ("Execute", (Action<System.Diagnostics.ProcessStartInfo>)(info => started?.Add(info)))));
}
