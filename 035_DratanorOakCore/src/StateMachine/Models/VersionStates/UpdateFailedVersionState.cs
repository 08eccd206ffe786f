/*
 * Update phase for a failed update, keeping the running version, the attempted version, its url
 * and optional failure details; the current version, the target version and the url must be
 * non-null.
 */
#nullable enable
using Dratanor.Foundation;
using System;

namespace Dratanor.Oak.Core.StateMachine.Models.VersionStates;

public class UpdateFailedVersionState : IVersionUpdateState
{
    /// <summary>
    /// Shorter form for callers with no failure details, leaving FailureDetails empty.
    /// </summary>
    public UpdateFailedVersionState(AppVersion current, AppVersion updateVersion, string url) : this(current, updateVersion, url, Maybe<UpdateFailureDetails>.Empty)
    {
    }

    public UpdateFailedVersionState(AppVersion current, AppVersion updateVersion, string url, Maybe<UpdateFailureDetails> failureDetails)
    {
        Current = current ?? throw new ArgumentNullException(nameof(current));
        UpdateVersion = updateVersion ?? throw new ArgumentNullException(nameof(updateVersion));
        Url = url ?? throw new ArgumentNullException(nameof(url));
        FailureDetails = failureDetails;
    }

    public AppVersion Current { get; }

    public Maybe<UpdateFailureDetails> FailureDetails { get; }

    public AppVersion UpdateVersion { get; }

    public string Url { get; }
}
