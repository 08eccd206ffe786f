/*
 * Version-check outcome reporting an available update. It holds the release track, its group
 * policy and the required update details, and equality and hashing cover all three.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  public sealed class VersionUpdateAvailableResult : IVersionResult
  {
    public VersionUpdateAvailableResult(ReleaseTrackType track, ReleaseTrackGroupPolicy groupPolicy, UpdateVersionInformation update)
    {
      Track = track;
      GroupPolicy = groupPolicy;
      // A null update throws here, so Update is always set once construction succeeds.
      Update = update ?? throw new ArgumentNullException(nameof(update));
    }

    public ReleaseTrackGroupPolicy GroupPolicy { get; }

    public ReleaseTrackType Track { get; }

    public UpdateVersionInformation Update { get; }

    public override bool Equals(object obj)
    {
      // Update is compared through EqualityComparer, which calls its Equals. Identical details
      // held in separate objects match only if UpdateVersionInformation overrides Equals.
      return obj is VersionUpdateAvailableResult result &&
             Track == result.Track &&
             GroupPolicy == result.GroupPolicy &&
             EqualityComparer<UpdateVersionInformation>.Default.Equals(Update, result.Update);
    }

    public override int GetHashCode()
    {
      int hashCode = -1732038058;
      hashCode = hashCode * -1521134295 + GroupPolicy.GetHashCode();
      hashCode = hashCode * -1521134295 + Track.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<UpdateVersionInformation>.Default.GetHashCode(Update);
      return hashCode;
    }
  }
}
