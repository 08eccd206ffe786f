/*
 * Checks how the licence manager loads a stored licence and then asks the web API about it. A
 * stored licence that does not verify grants nothing, a licence answered by a local test server
 * takes its place, and an unreachable server leaves the licence without capabilities. LoadAndWait
 * records every state the manager raises from Load until a condition holds. The Environment fake
 * keeps whatever licence the manager stores, so tests can read it back.
 */
using System.Net.Http;
using Dratanor.Foundation;
using Dratanor.Licensing;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.Tests.WebApi;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Xunit;
using AppVersion = Dratanor.Oak.Core.AppVersion;
using UpdateStrategy = Dratanor.Oak.Core.StateMachine.Models.UpdateStrategy;
using InstallerVariant = Dratanor.Oak.Core.StateMachine.Models.InstallerVariant;
using ReleaseTrackType = Dratanor.WebApi.Models.ReleaseTrackType;
using ArchitectureType = Dratanor.Oak.Core.StateMachine.Models.ArchitectureType;
using LicenseState = Dratanor.Oak.Core.Licensing.Models.LicenseState;
using ILicenseState = Dratanor.Oak.Core.Licensing.Models.ILicenseState;
using StoredLicenseData = Dratanor.Oak.Core.StateMachine.Models.StoredLicenseData;

namespace Dratanor.Tests.OakCore.Session;

public class LicenseManagerTests
{
    /// <summary>
    /// The machine fingerprint the fake environment reports; the web API request must carry it.
    /// </summary>
    private const string Machine = "machine-1";

    /// <summary>
    /// A licence with Edit only, renewing thirty days from now; the tests rely on its signature
    /// failing verification.
    /// </summary>
    private static readonly StoredLicenseData s_unverifiable = new(Machine, "user@example.test", "User",
        DateTime.UtcNow.AddDays(30).Ticks, Convert.ToBase64String(new byte[128]), (int)LicenseCapability.Edit,
        new PersonalToolsLicenseUnitInformation(false));

    private static List<ILicenseState> LoadAndWait(LicenseManager manager, Func<List<ILicenseState>, bool> done)
    {
        var states = new List<ILicenseState>();
        // Subscribes before Load so the first state is not missed; the list is locked because the
        // handler and the polling loop both touch it.
        manager.StateChanged.Add((_, args) => { lock (states) states.Add(args.NewState); }, false);
        manager.Load();
        // Polls every 20 ms for at most 10 seconds, then returns whatever was seen for the asserts
        // to judge.
        var until = DateTime.UtcNow.AddSeconds(10);
        while (DateTime.UtcNow < until)
        {
            lock (states)
                if (done(states))
                    break;
            Thread.Sleep(20);
        }
        // Returns a copy, so later events cannot change the list the test reads.
        lock (states) return states.ToList();
    }

    [Fact]
    public void AStoredLicenceThatDoesNotVerifyGrantsNothingUntilTheWebApiAnswersWithALicence()
    {
        // The answer is a personal-tools licence; the asserts read its capabilities and signature
        // back.
        using var server = new LocalApiServer
        {
            Body = "{\"type\":\"license\",\"capabilities\":36,\"renewBefore\":700000000000000000,\"signature\":\"c2ln\"," +
                   "\"unit\":{\"type\":\"personal-tools\",\"canUserStartTrial\":false}}"
        };
        using var client = new WebApiClient(new HttpClient(), server.BaseUrl, "key-1");
        // Kept in a variable so the test can read back the licence the manager stores.
        var environment = new Environment(s_unverifiable);
        var manager = new LicenseManager(environment, client, null!);

        // Waits until the last state carries a valid unit, that is, until the answer has been
        // applied.
        var states = LoadAndWait(manager, seen => seen[^1] is LicenseState { LicenseUnitState: LicenseUnitState { ValidationState: LicenseValidationState.Valid } });

        // First comes the unloaded state, then a state with the stored user but no unit, since the
        // stored licence did not verify.
        Assert.IsType<UnloadedLicenseState>(states[0]);
        var loaded = Assert.IsType<LicenseState>(states[1]);
        Assert.Equal("user@example.test", loaded.User.Value.Email);
        Assert.IsType<NoLicenseUnitState>(loaded.LicenseUnitState);
        // The manager's final state holds the unit from the answer.
        var unit = Assert.IsType<LicenseUnitState>(Assert.IsType<LicenseState>(manager.State).LicenseUnitState);
        Assert.Equal(LicenseCapability.Export | LicenseCapability.Edit, unit.Capabilities);
        Assert.Equal(LicenseValidationState.Valid, unit.ValidationState);
        // Exactly one request was made, and its query carries the value of GetMachineFingerprint.
        Assert.Contains("fingerprint=" + Machine, Assert.Single(server.Requests).PathAndQuery);
        // The manager stored the answer's signature through StoreLicense.
        Assert.Equal("c2ln", environment.Stored.Signature);
    }

    [Fact]
    public void AWebApiThatCannotBeReachedLeavesTheUnverifiedLicenceWithoutCapabilities()
    {
        // The server is disposed at once, so nothing listens at baseUrl when the manager calls.
        string baseUrl;
        using (var server = new LocalApiServer())
            baseUrl = server.BaseUrl;
        using var client = new WebApiClient(new HttpClient(), baseUrl, "key-1");
        var manager = new LicenseManager(new Environment(s_unverifiable), client, null!);

        // Loaded, then the failed fetch's answer.
        var states = LoadAndWait(manager, seen => seen.Count == 3);

        // Unloaded, loaded, and the failed fetch's answer, with no further state.
        Assert.Equal(3, states.Count);
        // Neither later state has a unit, so no capabilities are granted.
        Assert.All(states.Skip(1), state => Assert.IsType<NoLicenseUnitState>(Assert.IsType<LicenseState>(state).LicenseUnitState));
    }

    /// <summary>
    /// Only the stored licence can change: StoreLicense replaces it, and GetStoredLicense returns
    /// the current one.
    /// </summary>
    private sealed class Environment(StoredLicenseData stored) : IEnvironment
    {
        public StoredLicenseData Stored { get; private set; } = stored;
        public ArchitectureType Architecture => ArchitectureType.X64;
        public UpdateStrategy AllowUpdates => UpdateStrategy.Manual;
        public string ClientId => "client";
        public InstallerVariant InstallerVariant => InstallerVariant.Pro;
        public bool InstalledPerMachine => false;
        public string SystemContentFolder => "";
        public string UserContentFolder => "";
        public IEnumerable<string> GetContentFolders() => [];
        public AppVersion GetCurrentVersion() => new(2025, 3, "r", 0, 4000);
        public string GetMachineFingerprint() => Machine;
        public ReleaseTrackType GetReleaseTrack() => ReleaseTrackType.Stable;
        public string GetSessionId() => "session";
        public StoredLicenseData GetStoredLicense() => Stored;
        public Maybe<string> GetUserContentFolder() => Maybe<string>.Empty;
        public void SetReleaseTrack(ReleaseTrackType track) { }
        public void StoreLicense(StoredLicenseData licenseData) => Stored = licenseData;
    }
}
