/*
 * Version result holding only a release track, compared by value so results with the same track
 * are equal.
 */
namespace Dratanor.WebApi.Models
{
    public class VersionUpToDataResult : IVersionResult
    {
        public VersionUpToDataResult(ReleaseTrackType track)
        {
            this.Track = track;
        }

        public ReleaseTrackType Track { get; }

        public override bool Equals(object obj)
        {
            // The type test rejects null and other result types.
            return obj is VersionUpToDataResult result &&
                   this.Track == result.Track;
        }

        public override int GetHashCode()
        {
            int hashCode = 1603376188;
            // The hash depends only on Track, matching Equals.
            hashCode = hashCode * -1521134295 + this.Track.GetHashCode();
            return hashCode;
        }
    }
}
