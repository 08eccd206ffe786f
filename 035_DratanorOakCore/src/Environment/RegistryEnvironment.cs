using Dratanor.Foundation;
using Dratanor.Library.Registry;
using Dratanor.Licensing;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.IO;

namespace Dratanor.Oak.Core.Environment;

/// <summary>
/// The installation as the installer left it in the registry: the machine-wide values under the
/// local machine's key of the add-in (a per-machine installation writes them there), the user's own
/// values (client id, release track, stored licence) under the current user's key. Loaded once at
/// start; the licence and the release track are written back as they change.
/// </summary>
public sealed class RegistryEnvironment : IEnvironment
{
    private const string c_key = @"Software\Dratanor\Oak";
    private const string c_licenseKey = c_key + @"\License";

    private readonly IRegistry _registry;
    private readonly AppVersion _version;
    private readonly string _sessionId = Guid.NewGuid().ToString();

    private RegistryEnvironment(IRegistry registry, AppVersion version)
    {
        _registry = registry;
        _version = version;
    }

    public StateMachine.Models.ArchitectureType Architecture { get; private init; }

    public UpdateStrategy AllowUpdates { get; private init; }

    public string ClientId { get; private init; } = string.Empty;

    public InstallerVariant InstallerVariant { get; private init; }

    public bool InstalledPerMachine { get; private init; }

    public string SystemContentFolder { get; private init; } = string.Empty;

    public string UserContentFolder { get; private init; } = string.Empty;

    /// <summary>
    /// Reads the installation's values; a client id is made and stored on the first start.
    /// </summary>
    public static RegistryEnvironment Load(Version version, IRegistry registry)
    {
        if (version == null) throw new ArgumentNullException(nameof(version));
        if (registry == null) throw new ArgumentNullException(nameof(registry));

        // A per-machine installation lives under the program files folder and keeps its installer's
        // values under the local machine's key; a per-user one under the user's.
        var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        var installedPerMachine = baseDirectory.StartsWith(
            global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.ProgramFiles), StringComparison.OrdinalIgnoreCase);
        var installHive = installedPerMachine ? RegistryHive.LocalMachine : RegistryHive.CurrentUser;

        var clientId = registry.GetString(RegistryHive.CurrentUser, c_key, "ClientId");
        if (string.IsNullOrEmpty(clientId))
        {
            clientId = Guid.NewGuid().ToString();
            registry.SetString(RegistryHive.CurrentUser, c_key, "ClientId", clientId);
        }

        return new RegistryEnvironment(registry, version.ToAppVersion())
        {
            Architecture = global::System.Environment.Is64BitProcess
                ? StateMachine.Models.ArchitectureType.X64
                : StateMachine.Models.ArchitectureType.X86,
            AllowUpdates = Enum.TryParse<UpdateStrategy>(registry.GetString(installHive, c_key, "AllowUpdates"), out var allowUpdates)
                ? allowUpdates
                : UpdateStrategy.Automatic,
            ClientId = clientId,
            InstallerVariant = Enum.TryParse<InstallerVariant>(registry.GetString(installHive, c_key, "InstallerVariant"), out var variant)
                ? variant
                : InstallerVariant.Pro,
            InstalledPerMachine = installedPerMachine,
            SystemContentFolder = Path.Combine(baseDirectory, "Content"),
            UserContentFolder = Path.Combine(
                global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.ApplicationData), "Dratanor", "Oak", "Content"),
        };
    }

    public IEnumerable<string> GetContentFolders()
    {
        yield return UserContentFolder;
        yield return SystemContentFolder;
    }

    public AppVersion GetCurrentVersion() => _version;

    public string GetMachineFingerprint() => MachineIdentification.Version4.Fingerprint;

    /// <summary>
    /// Stable unless the user chose another track.
    /// </summary>
    public ReleaseTrackType GetReleaseTrack() =>
        Enum.TryParse<ReleaseTrackType>(_registry.GetString(RegistryHive.CurrentUser, c_key, "ReleaseTrack"), out var track)
            ? track
            : ReleaseTrackType.Stable;

    public string GetSessionId() => _sessionId;

    /// <summary>
    /// Empty when no licence was stored on this machine.
    /// </summary>
    public StoredLicenseData GetStoredLicense()
    {
        var information = _registry.GetString(RegistryHive.CurrentUser, c_licenseKey, "Information");

        return new StoredLicenseData(
            _registry.GetString(RegistryHive.CurrentUser, c_licenseKey, "Fingerprint"),
            _registry.GetString(RegistryHive.CurrentUser, c_licenseKey, "Email"),
            _registry.GetString(RegistryHive.CurrentUser, c_licenseKey, "Name"),
            _registry.GetQWord(RegistryHive.CurrentUser, c_licenseKey, "RenewBefore"),
            _registry.GetString(RegistryHive.CurrentUser, c_licenseKey, "Signature"),
            _registry.GetDWord(RegistryHive.CurrentUser, c_licenseKey, "Capabilities"),
            information == null ? null : JsonConvert.DeserializeObject<ILicenseUnitInformation>(information));
    }

    public Maybe<string> GetUserContentFolder() =>
        string.IsNullOrEmpty(UserContentFolder) ? Maybe<string>.Empty : new Maybe<string>(UserContentFolder);

    public void SetReleaseTrack(ReleaseTrackType track) =>
        _registry.SetString(RegistryHive.CurrentUser, c_key, "ReleaseTrack", track.ToString());

    /// <summary>
    /// A value the licence data does not hold is removed from the store.
    /// </summary>
    public void StoreLicense(StoredLicenseData licenseData)
    {
        if (licenseData == null) throw new ArgumentNullException(nameof(licenseData));

        _registry.SetString(RegistryHive.CurrentUser, c_licenseKey, "Fingerprint", licenseData.Fingerprint);
        _registry.SetString(RegistryHive.CurrentUser, c_licenseKey, "Email", licenseData.Email);
        _registry.SetString(RegistryHive.CurrentUser, c_licenseKey, "Name", licenseData.Name);
        _registry.SetQWord(RegistryHive.CurrentUser, c_licenseKey, "RenewBefore", licenseData.RenewBefore);
        _registry.SetString(RegistryHive.CurrentUser, c_licenseKey, "Signature", licenseData.Signature);
        _registry.SetDWord(RegistryHive.CurrentUser, c_licenseKey, "Capabilities", licenseData.Capabilities);
        _registry.SetString(RegistryHive.CurrentUser, c_licenseKey, "Information",
            licenseData.Information == null ? null : JsonConvert.SerializeObject(licenseData.Information));
    }
}
