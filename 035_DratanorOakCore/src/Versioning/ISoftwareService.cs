/*
 * Declares asynchronous operations to check the version, download by request and set the release
 * track.
 */
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Versioning
{
    public interface ISoftwareService
    {
        Task<SoftwareService.CheckVersionPackage> CheckVersionAsync();
        Task<DownloadResponse> DownloadAsync(DownloadRequest request);
        Task SetReleaseTrack(ReleaseTrackType releaseTrack);
    }
}
