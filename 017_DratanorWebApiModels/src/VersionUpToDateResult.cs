/*
 * Version-check outcome meaning no update is needed. It holds the release track and its group
 * policy, and equality and hashing use both values.
 */
namespace Dratanor.WebApi.Models
{
  public class VersionUpToDateResult : IVersionResult
  {
    public VersionUpToDateResult(ReleaseTrackType track, ReleaseTrackGroupPolicy groupPolicy)
    {
      Track = track;
      GroupPolicy = groupPolicy;
    }

    public ReleaseTrackGroupPolicy GroupPolicy { get; }

    public ReleaseTrackType Track { get; }

    public override bool Equals(object obj)
    {
      return obj is VersionUpToDateResult result &&
             GroupPolicy == result.GroupPolicy &&
             Track == result.Track;
    }

    public override int GetHashCode()
    {
      // GroupPolicy is folded in before Track, so the two values affect the hash differently even
      // when their own hashes are equal.
      int hashCode = -1667109902;
      hashCode = hashCode * -1521134295 + GroupPolicy.GetHashCode();
      hashCode = hashCode * -1521134295 + Track.GetHashCode();
      return hashCode;
    }
  }
}
