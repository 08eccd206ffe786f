using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using Dratanor.Foundation;
using Dratanor.Library.Diagnostics;
using Dratanor.Library.Net;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Updates the add-in: downloads an update's installer and the updater that runs it into the user's temporary folder
/// (a file already there with the right checksum is kept), and hands the installer to the updater, which installs it
/// once PowerPoint has closed. What is recorded of the last update is kept in the settings: its metadata, saved before
/// it is installed, and the failure the updater records when the installation fails. The next start reads both with
/// the stored licence.
/// </summary>
public sealed class InstallerService : IInstallerService
{
    internal const string MetaDataKey = "UpdateMetaData";
    internal const string FailureKey = "UpdateFailure";
    private const string RestarterFileName = "Dratanor.PowerPoint.Restarter.exe";

    private readonly IDownloadFileClient _downloadFileClient;
    private readonly IKeyValueStore _keyValueStore;
    private readonly IOsProcessManager _processManager;
    private string? _updaterPath;
    private string? _runnerPath;

    public InstallerService(IDownloadFileClient downloadFileClient, IKeyValueStore keyValueStore, IOsProcessManager processManager)
    {
        _downloadFileClient = downloadFileClient ?? throw new ArgumentNullException(nameof(downloadFileClient));
        _keyValueStore = keyValueStore ?? throw new ArgumentNullException(nameof(keyValueStore));
        _processManager = processManager ?? throw new ArgumentNullException(nameof(processManager));
    }

    private static string LocalPath(string folder, WebFile file) => Path.Combine(folder, new Uri(file.Url).Segments[^1]);

    /// <summary>
    /// Returns the installer's path; the progress is that of the installer's download.
    /// </summary>
    public async Task<string> DownloadUpdate(AppVersion version, WebFile installer, WebFile updater, IProgress<int> progress)
    {
        var folder = Path.Combine(Path.GetTempPath(), "Dratanor", "Updates", version.ToString());
        _updaterPath = await _downloadFileClient.DownloadFile(updater, LocalPath(folder, updater), new Progress<int>()).ConfigureAwait(false);
        return await _downloadFileClient.DownloadFile(installer, LocalPath(folder, installer), progress).ConfigureAwait(false);
    }

    /// <summary>
    /// Starts the updater (or the runner set for it) with the installer and the version it installs.
    /// </summary>
    public Task EnqueueUpdate(AppVersion version, string filePath)
    {
        var runner = _runnerPath ?? _updaterPath ?? throw new InvalidOperationException("No updater has been downloaded.");
        var startInfo = new ProcessStartInfo(runner) { UseShellExecute = false };
        startInfo.ArgumentList.Add(filePath);
        startInfo.ArgumentList.Add(version.ToString());
        _processManager.Execute(startInfo);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The record of the update that left or reached the running version; a record of any other update is of no use.
    /// </summary>
    public Task<Maybe<VersionUpdateMeta>> LoadMetaData(AppVersion currentVersion)
    {
        var meta = Load<VersionUpdateMeta>(MetaDataKey);
        return Task.FromResult(meta is not null && (meta.From == currentVersion || meta.To == currentVersion)
            ? new Maybe<VersionUpdateMeta>(meta)
            : Maybe<VersionUpdateMeta>.Empty);
    }

    public Task<Maybe<UpdateFailureDetails>> LoadUpdateFailure()
    {
        var failure = Load<UpdateFailureDetails>(FailureKey);
        return Task.FromResult(failure is not null ? new Maybe<UpdateFailureDetails>(failure) : Maybe<UpdateFailureDetails>.Empty);
    }

    /// <summary>
    /// Starts the restarter beside the add-in, which starts PowerPoint again once it has closed; the presentations to
    /// open again are handed to it.
    /// </summary>
    public Task Restart(ImmutableArray<string> presentations)
    {
        var startInfo = new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(typeof(InstallerService).Assembly.Location) ?? "", RestarterFileName))
        {
            UseShellExecute = false
        };
        foreach (var presentation in presentations)
            startInfo.ArgumentList.Add(presentation);
        _processManager.Execute(startInfo);
        return Task.CompletedTask;
    }

    public Task SaveMetaData(VersionUpdateMeta versionUpdateMeta)
    {
        _keyValueStore.Set(MetaDataKey, JsonSerializer.Serialize(versionUpdateMeta ?? throw new ArgumentNullException(nameof(versionUpdateMeta))));
        return Task.CompletedTask;
    }

    public void SetRunnerPath(string runnerPath) => _runnerPath = runnerPath;

    /// <summary>
    /// Null when nothing, or nothing readable, is stored under the key.
    /// </summary>
    private T? Load<T>(string key) where T : class
    {
        var json = _keyValueStore.Get(key);
        if (string.IsNullOrEmpty(json))
            return null;

        try
        {
            return JsonSerializer.Deserialize<T>(json);
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
