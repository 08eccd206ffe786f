/*
 * Immutable answer to a version check: an up-to-date flag, download links for x64 and x86, the new
 * version and its release track. Equality and hashing cover all five values, so two results built
 * from the same values are interchangeable as dictionary keys.
 */
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  public class CheckVersionResult
  {
    public CheckVersionResult(bool isUpToDate, string linkX64, string linkX86, string newVersion, string releaseTrack)
    {
      IsUpToDate = isUpToDate;
      LinkX64 = linkX64;
      LinkX86 = linkX86;
      NewVersion = newVersion;
      ReleaseTrack = releaseTrack;
    }

    public bool IsUpToDate { get; }

    public string LinkX64 { get; }

    public string LinkX86 { get; }

    public string NewVersion { get; }

    public string ReleaseTrack { get; }

    /// <summary>
    /// String fields compare ordinally with ==, so links that differ only in letter case make two
    /// results unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
      return obj is CheckVersionResult result &&
             IsUpToDate == result.IsUpToDate &&
             LinkX64 == result.LinkX64 &&
             LinkX86 == result.LinkX86 &&
             NewVersion == result.NewVersion &&
             ReleaseTrack == result.ReleaseTrack;
    }

    public override int GetHashCode()
    {
      // Null strings hash as 0 here, which agrees with Equals treating two nulls as equal.
      int hashCode = -1670074253;
      hashCode = hashCode * -1521134295 + IsUpToDate.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(LinkX64);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(LinkX86);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(NewVersion);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ReleaseTrack);
      return hashCode;
    }
  }
}
