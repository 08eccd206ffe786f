/*
 * Immutable version snapshot: the running version, the current update phase, and the build and
 * release settings that govern updates. Each With method returns a new instance with exactly one
 * field replaced, so messages can swap the update phase or a policy without touching the rest.
 */
#nullable enable
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.StateMachine.Models.VersionStates;

public class VersionState
{
    /// <summary>
    /// New states start in VersionUpToDate; later update phases come in through WithUpdate.
    /// </summary>
    public static VersionState Create(AppVersion current, ArchitectureType architecture, ReleaseTrackType track, ReleaseTrackGroupPolicy releaseTrackGroupPolicy, InstallerVariant installerVariant, UpdateStrategy updateStrategy) => new(current, new VersionUpToDate(), architecture, track, releaseTrackGroupPolicy, installerVariant, updateStrategy);

    public VersionState(AppVersion current, IVersionUpdateState update, ArchitectureType architecture, ReleaseTrackType track, ReleaseTrackGroupPolicy releaseTrackGroupPolicy, InstallerVariant installerVariant, UpdateStrategy updateStrategy)
    {
        Current = current ?? throw new ArgumentNullException(nameof(current));
        // Update must never be null; handlers pattern-match on it to pick a phase, and
        // CheckVersionMessage acts only on the up-to-date and update-available phases.
        Update = update ?? throw new ArgumentNullException(nameof(update));
        Architecture = architecture;
        Track = track;
        ReleaseTrackGroupPolicy = releaseTrackGroupPolicy;
        InstallerVariant = installerVariant;
        UpdateStrategy = updateStrategy;
    }

    public ArchitectureType Architecture { get; }

    public AppVersion Current { get; }
    public InstallerVariant InstallerVariant { get; }
    public ReleaseTrackGroupPolicy ReleaseTrackGroupPolicy { get; }
    public ReleaseTrackType Track { get; }

    public IVersionUpdateState Update { get; }

    public UpdateStrategy UpdateStrategy { get; }

    /// <summary>
    /// Replaces only UpdateStrategy; every other field is copied.
    /// </summary>
    public VersionState WithAllowUpdates(UpdateStrategy updateStrategy)
    {
        return new VersionState(Current, Update, Architecture, Track, ReleaseTrackGroupPolicy, InstallerVariant, updateStrategy);
    }

    /// <summary>
    /// Replaces only ReleaseTrackGroupPolicy; Track stays as it was.
    /// </summary>
    public VersionState WithGroupPolicyTrack(ReleaseTrackGroupPolicy releaseTrackGroupPolicy)
    {
        return new VersionState(Current, Update, Architecture, Track, releaseTrackGroupPolicy, InstallerVariant, UpdateStrategy);
    }

    public VersionState WithInstallerVariant(InstallerVariant installerVariant)
    {
        return new VersionState(Current, Update, Architecture, Track, ReleaseTrackGroupPolicy, installerVariant, UpdateStrategy);
    }

    public VersionState WithTrack(ReleaseTrackType track)
    {
        return new VersionState(Current, Update, Architecture, track, ReleaseTrackGroupPolicy, InstallerVariant, UpdateStrategy);
    }

    /// <summary>
    /// DownloadUpdateProgressMessage uses this to store each progress step.
    /// </summary>
    public VersionState WithUpdate(IVersionUpdateState update)
    {
        return new VersionState(Current, update, Architecture, Track, ReleaseTrackGroupPolicy, InstallerVariant, UpdateStrategy);
    }
}
