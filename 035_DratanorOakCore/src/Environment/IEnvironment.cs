using Dratanor.Foundation;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Environment;

/// <summary>
/// The installation the add-in runs in: its version and variant, this machine's identity, the
/// content folders, the stored licence and the chosen release track.
/// </summary>
public interface IEnvironment
{
    StateMachine.Models.ArchitectureType Architecture { get; }

    UpdateStrategy AllowUpdates { get; }

    /// <summary>Identifies this installation towards the web services.</summary>
    string ClientId { get; }

    InstallerVariant InstallerVariant { get; }

    bool InstalledPerMachine { get; }

    /// <summary>The folder shared by all users, holding the shipped content.</summary>
    string SystemContentFolder { get; }

    /// <summary>The folder the user's own content is written to.</summary>
    string UserContentFolder { get; }

    /// <summary>The folders content is read from, the user's first.</summary>
    IEnumerable<string> GetContentFolders();

    AppVersion GetCurrentVersion();

    string GetMachineFingerprint();

    ReleaseTrackType GetReleaseTrack();

    /// <summary>Identifies this run of the add-in.</summary>
    string GetSessionId();

    StoredLicenseData GetStoredLicense();

    Maybe<string> GetUserContentFolder();

    void SetReleaseTrack(ReleaseTrackType track);

    void StoreLicense(StoredLicenseData licenseData);
}
