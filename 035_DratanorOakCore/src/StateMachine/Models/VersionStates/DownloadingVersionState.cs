/*
 * Update phase for a download in progress, holding the running version, the update being fetched
 * and its progress percentage; WithPercentage returns a new instance rather than changing this
 * one.
 */
#nullable enable
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.StateMachine.Models.VersionStates;

public class DownloadingVersionState : IVersionUpdateState
{
    public DownloadingVersionState(AppVersion current, UpdateVersionInformation downloading, int percentage)
    {
        Current = current ?? throw new ArgumentNullException(nameof(current));
        Downloading = downloading;
        Percentage = percentage;
    }

    public AppVersion Current { get; }

    public UpdateVersionInformation Downloading { get; }

    public int Percentage { get; }

    public DownloadingVersionState WithPercentage(int percentage)
    {
        return new DownloadingVersionState(Current, Downloading, percentage);
    }
}
