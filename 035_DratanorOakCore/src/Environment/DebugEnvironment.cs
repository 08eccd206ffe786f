/*
 * Supplies environment values in two ways. Some are fixed answers: architecture from the process,
 * updates disabled, the Pro variant and a per-user install. The rest are kept in the injected
 * key-value store. The constructor sets both content folders and makes sure a client id exists,
 * creating and saving one when the store has none, so runs sharing a store keep the same id.
 * Licence fields are stored as prefixed strings and rebuilt into StoredLicenseData on each read.
 */
using Dratanor.Foundation;
using Dratanor.Licensing;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;
using Newtonsoft.Json;
using System.IO;

namespace Dratanor.Oak.Core.Environment;

/// <summary>
/// The environment of a run from the repository (debug and integration-test runs): the shipped
/// content is the repository's, the version the fixed debug version, nothing is updated, and the
/// user's values (client id, release track, stored licence) are kept in the key-value store.
/// </summary>
public sealed class DebugEnvironment : IEnvironment
{
    /// <summary>
    /// The prefix keeps the licence keys apart from ClientId and ReleaseTrack; Signature, for
    /// example, is stored under License.Signature.
    /// </summary>
    private const string c_licensePrefix = "License.";

    private readonly IKeyValueStore _keyValueStore;
    /// <summary>
    /// Read once when the instance is built; GetCurrentVersion always returns this value.
    /// </summary>
    private readonly AppVersion _version = new DebugAssemblyVersionProvider().Version.ToAppVersion();
    /// <summary>
    /// A new id for each instance, so two environment objects in one process report different
    /// sessions.
    /// </summary>
    private readonly string _sessionId = Guid.NewGuid().ToString();

    public DebugEnvironment(IKeyValueStore keyValueStore)
    {
        _keyValueStore = keyValueStore ?? throw new ArgumentNullException(nameof(keyValueStore));

        // Searched for starting at the application's base directory.
        SystemContentFolder = RepositoryContentFolder.Find(AppDomain.CurrentDomain.BaseDirectory);
        // A fixed folder under the user's temp path, so every debug run of that user shares it.
        UserContentFolder = Path.Combine(Path.GetTempPath(), "Dratanor", "Oak", "Content");

        // A missing or empty id counts as none and is replaced by a new GUID, which is written
        // back straight away.
        var clientId = keyValueStore.GetString("ClientId");
        if (string.IsNullOrEmpty(clientId))
        {
            clientId = Guid.NewGuid().ToString();
            keyValueStore.Set("ClientId", clientId);
        }

        ClientId = clientId;
    }

    /// <summary>
    /// Follows the bitness of the running process, not that of the operating system.
    /// </summary>
    public StateMachine.Models.ArchitectureType Architecture => global::System.Environment.Is64BitProcess
        ? StateMachine.Models.ArchitectureType.X64
        : StateMachine.Models.ArchitectureType.X86;

    public UpdateStrategy AllowUpdates => UpdateStrategy.Disabled;

    public string ClientId { get; }

    public InstallerVariant InstallerVariant => InstallerVariant.Pro;

    public bool InstalledPerMachine => false;

    public string SystemContentFolder { get; }

    public string UserContentFolder { get; }

    /// <summary>
    /// The user folder comes before the system folder, so a caller that takes the first match
    /// prefers user content.
    /// </summary>
    public IEnumerable<string> GetContentFolders()
    {
        yield return UserContentFolder;
        yield return SystemContentFolder;
    }

    public AppVersion GetCurrentVersion() => _version;

    public string GetMachineFingerprint() => MachineIdentification.Version4.Fingerprint;

    /// <summary>
    /// When the store returns no value, the track falls back to Stable.
    /// </summary>
    public ReleaseTrackType GetReleaseTrack() => _keyValueStore.GetEnum<ReleaseTrackType>("ReleaseTrack") ?? ReleaseTrackType.Stable;

    public string GetSessionId() => _sessionId;

    public StoredLicenseData GetStoredLicense()
    {
        var information = Get("Information");

        // Numbers that fail to parse, including absent ones read as null, become null rather than
        // throwing. Information is deserialized from JSON only when present.
        return new StoredLicenseData(
            Get("Fingerprint"),
            Get("Email"),
            Get("Name"),
            long.TryParse(Get("RenewBefore"), out var renewBefore) ? renewBefore : null,
            Get("Signature"),
            int.TryParse(Get("Capabilities"), out var capabilities) ? capabilities : null,
            information == null ? null : JsonConvert.DeserializeObject<ILicenseUnitInformation>(information));
    }

    public Maybe<string> GetUserContentFolder() => new Maybe<string>(UserContentFolder);

    /// <summary>
    /// The enum is stored by its name as text.
    /// </summary>
    public void SetReleaseTrack(ReleaseTrackType track) => _keyValueStore.Set("ReleaseTrack", track.ToString());

    /// <summary>
    /// A value the licence data does not hold is stored empty, which reads back as none.
    /// </summary>
    public void StoreLicense(StoredLicenseData licenseData)
    {
        if (licenseData == null) throw new ArgumentNullException(nameof(licenseData));

        Set("Fingerprint", licenseData.Fingerprint);
        Set("Email", licenseData.Email);
        Set("Name", licenseData.Name);
        Set("RenewBefore", licenseData.RenewBefore?.ToString());
        Set("Signature", licenseData.Signature);
        Set("Capabilities", licenseData.Capabilities?.ToString());
        Set("Information", licenseData.Information == null ? null : JsonConvert.SerializeObject(licenseData.Information));
    }

    /// <summary>
    /// Empty strings read back as null, the counterpart of Set, which writes null as an empty
    /// string.
    /// </summary>
    private string? Get(string name) => _keyValueStore.GetString(c_licensePrefix + name) is { Length: > 0 } value ? value : null;

    private void Set(string name, string? value) => _keyValueStore.Set(c_licensePrefix + name, value ?? string.Empty);
}
