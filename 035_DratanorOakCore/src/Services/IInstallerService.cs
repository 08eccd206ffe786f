/*
 * Downloads an update for an AppVersion from installer and updater WebFiles while reporting
 * integer progress, queues an update from a file path, loads and saves update metadata, loads any
 * update failure, restarts with a list of presentations and takes a runner path. Loads return
 * Maybe values, so an absent record is told apart without null.
 */
using System.Collections.Immutable;
using Dratanor.Library.Net;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Services;

public interface IInstallerService
{
    Task<string> DownloadUpdate(
        AppVersion version,
        WebFile installer,
        WebFile updater,
        IProgress<int> progress);
    Task EnqueueUpdate(AppVersion version, string filePath);
    Task<Maybe<VersionUpdateMeta>> LoadMetaData(AppVersion currentVersion);
    Task<Maybe<UpdateFailureDetails>> LoadUpdateFailure();
    Task Restart(ImmutableArray<string> presentations);
    Task SaveMetaData(VersionUpdateMeta versionUpdateMeta);
    void SetRunnerPath(string runnerPath);
}
