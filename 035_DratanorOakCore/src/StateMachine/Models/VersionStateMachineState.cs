/*
 * Immutable models for the application's version and update progress. VersionState pairs the
 * running version, architecture, release track, group policy, installer variant and allow-updates
 * flag with an IVersionUpdateState that names the update stage: up to date, available,
 * downloading, installing, failed or updated. Changes go through With methods that copy every
 * other value into a new instance, so a held state never changes under its reader. Nothing here
 * limits which update stage may follow which.
 */
using System;
using Dratanor.Input;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.Models
{
  public class VersionState
  {
    /// <summary>
    /// A state built this way always starts with VersionUpToDate as its update stage.
    /// </summary>
    public static VersionState Create(Version current, ArchitectureType architecture, ReleaseTrackType track,
    ReleaseTrackGroupPolicy releaseTrackGroupPolicy, InstallerVariant installerVariant, bool allowUpdates) =>
      new VersionState(current, new VersionUpToDate(), architecture, track,
          releaseTrackGroupPolicy, installerVariant, allowUpdates);

    public VersionState(Version current, IVersionUpdateState update, ArchitectureType architecture, ReleaseTrackType track,
      ReleaseTrackGroupPolicy releaseTrackGroupPolicy, InstallerVariant installerVariant, bool allowUpdates)
    {
      // Only the version and the update stage are checked for null. The enum values and the flag
      // are stored as given.
      Current = current ?? throw new ArgumentNullException(nameof(current));
      Update = update ?? throw new ArgumentNullException(nameof(update));
      Architecture = architecture;
      Track = track;
      ReleaseTrackGroupPolicy = releaseTrackGroupPolicy;
      InstallerVariant = installerVariant;
      AllowUpdates = allowUpdates;
    }

    public bool AllowUpdates { get; }
    public ArchitectureType Architecture { get; }
    public Version Current { get; }
    public InstallerVariant InstallerVariant { get; }
    public ReleaseTrackGroupPolicy ReleaseTrackGroupPolicy { get; }
    public ReleaseTrackType Track { get; }
    public IVersionUpdateState Update { get; }

    /// <summary>
    /// Each With method passes every current value to the constructor except the one it replaces,
    /// so a new property has to be added to all of them.
    /// </summary>
    public VersionState WithAllowUpdates(bool allowUpdates) =>
      new VersionState(Current, Update, Architecture, Track, ReleaseTrackGroupPolicy, InstallerVariant, allowUpdates);

    public VersionState WithGroupPolicyTrack(ReleaseTrackGroupPolicy releaseTrackGroupPolicy) =>
      new VersionState(Current, Update, Architecture, Track, releaseTrackGroupPolicy, InstallerVariant, AllowUpdates);

    public VersionState WithInstallerVariant(InstallerVariant installerVariant) =>
      new VersionState(Current, Update, Architecture, Track, ReleaseTrackGroupPolicy, installerVariant, AllowUpdates);

    public VersionState WithTrack(ReleaseTrackType track) =>
      new VersionState(Current, Update, Architecture, track, ReleaseTrackGroupPolicy, InstallerVariant, AllowUpdates);

    public VersionState WithUpdate(IVersionUpdateState update) =>
      new VersionState(Current, update, Architecture, Track, ReleaseTrackGroupPolicy, InstallerVariant, AllowUpdates);
  }

  /// <summary>
  /// Carries no data; its type alone marks that no update is pending.
  /// </summary>
  public class VersionUpToDate : IVersionUpdateState
  {
  }

  public class UpdateAvailableVersionState : IVersionUpdateState
  {
    public UpdateAvailableVersionState(Version current, UpdateVersionInformation available)
    {
      Current = current ?? throw new ArgumentNullException(nameof(current));
      Available = available ?? throw new ArgumentNullException(nameof(available));
    }

    public UpdateVersionInformation Available { get; }
    public Version Current { get; }
  }

  public class DownloadingVersionState : IVersionUpdateState
  {
    /// <summary>
    /// Only current is checked for null here. Downloading and percentage are stored as given, and
    /// the percentage has no range check.
    /// </summary>
    public DownloadingVersionState(Version current, UpdateVersionInformation downloading, int percentage)
    {
      Current = current ?? throw new ArgumentNullException(nameof(current));
      Downloading = downloading;
      Percentage = percentage;
    }

    public Version Current { get; }
    public UpdateVersionInformation Downloading { get; }
    public int Percentage { get; }

    /// <summary>
    /// Builds a new state for each progress step and keeps the version and download information.
    /// For example, WithPercentage(40) on a 25% state gives a new 40% state, while the original
    /// stays at 25.
    /// </summary>
    public DownloadingVersionState WithPercentage(int percentage) => new DownloadingVersionState(Current, Downloading, percentage);
  }

  public class InstallingVersionState : IVersionUpdateState
  {
    public InstallingVersionState(Version current, UpdateVersionInformation installing)
    {
      Current = current ?? throw new ArgumentNullException(nameof(current));
      Installing = installing ?? throw new ArgumentNullException(nameof(installing));
    }

    public Version Current { get; }
    public UpdateVersionInformation Installing { get; }
  }

  public class UpdateFailedVersionState : IVersionUpdateState
  {
    /// <summary>
    /// Unlike the other stages, this one records the target as a bare Version plus a URL string,
    /// and all three must be non-null.
    /// </summary>
    public UpdateFailedVersionState(Version current, Version updateVersion, string url)
    {
      Current = current ?? throw new ArgumentNullException(nameof(current));
      UpdateVersion = updateVersion ?? throw new ArgumentNullException(nameof(updateVersion));
      Url = url ?? throw new ArgumentNullException(nameof(url));
    }

    public Version Current { get; }
    public Version UpdateVersion { get; }
    public string Url { get; }
  }

  public class UpdatedVersionState : IVersionUpdateState
  {
    public UpdatedVersionState(Version current, UpdateVersionInformation installed)
    {
      Current = current ?? throw new ArgumentNullException(nameof(current));
      Installed = installed ?? throw new ArgumentNullException(nameof(installed));
    }

    public Version Current { get; }
    public UpdateVersionInformation Installed { get; }
  }
}
