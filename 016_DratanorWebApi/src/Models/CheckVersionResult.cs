/*
 * Settable holder for version-check data: two download links, a version string, a release track
 * and an up-to-date flag.
 */
namespace Dratanor.WebApi.Models;

#nullable disable
public class CheckVersionResult
{
    public CheckVersionResult()
    {
    }

    public string LinkX64 { get; set; }

    public string LinkX86 { get; set; }

    public string NewVersion { get; set; }

    public string ReleaseTrack { get; set; }

    public bool IsUpToDate { get; set; }
}
