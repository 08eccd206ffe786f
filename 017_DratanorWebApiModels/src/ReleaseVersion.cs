/*
 * Names one release as a VersionNumber plus a BuildIdentifier, parses it from text and orders
 * releases. Parse extracts the parts with a regular expression, and the constructors of both parts
 * apply their own checks. CompareTo lets the build lead only when both versions are
 * non-development, then falls back to the version and finally the build.
 */
using System;
using System.Text.RegularExpressions;
using System.Text.Json.Serialization;
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  [JsonConverter(typeof(Converters.ReleaseVersionConverter))]
  [Newtonsoft.Json.JsonConverter(typeof(Converters.Newtonsoft.ReleaseVersionConverterNS))]
  public sealed class ReleaseVersion : IComparable<ReleaseVersion>, IEquatable<ReleaseVersion>
  {
    /// <summary>
    /// The match is not anchored, so it finds the pattern anywhere in the input. The groups are
    /// year, release, type letter, optional revision digits and build digits.
    /// </summary>
    private static readonly Regex s_reg = new Regex(@"([0-9]{4}).([0-9]{1,3})-([dmpr])([0-9]{0,2})-([0-9]{1,8})");

    private static readonly List<string> s_validTypes = new List<string>
    {
      "d",
      "m",
      "p",
      "r"
    };


    /// <summary>
    /// Parses a release version string.
    /// </summary>
    /// <exception cref="ArgumentException">Thrown if the string cannot be parsed.</exception>
    public static ReleaseVersion Parse(string input)
    {
      var m = s_reg.Match(input);
      if (m == null || m.Groups.Count != 6)
      {
        throw new ArgumentException($"Could not parse release version '{input}'");
      }
      var type = m.Groups[3].Value;
      if (!s_validTypes.Contains(type))
      {
        throw new ArgumentException($"Invalid type {type} in release version");
      }

      // Example: 2021.3-p2-20045 yields year 2021, release 3, type p, revision 2 and build 20045.
      // A build outside 3999-99999 makes the BuildIdentifier constructor throw ArgumentException.
      var year = int.Parse(m.Groups[1].Value);
      var release = int.Parse(m.Groups[2].Value);
      var build = int.Parse(m.Groups[5].Value);
      // Revision is optional
      var revStr = m.Groups[4].Value;
      var hasRevision = int.TryParse(revStr, out var r);
      var v = new VersionNumber(year, release, type, hasRevision ? r : 0);
      var b = new BuildIdentifier(build);
      return new ReleaseVersion(v, b);
    }

    public ReleaseVersion(VersionNumber versionNumber, BuildIdentifier buildIdentifier)
    {
      this.VersionNumber = versionNumber;
      this.BuildIdentifier = buildIdentifier;
    }

    /// <summary>
    /// Gets the BuildIdentifier.
    /// </summary>
    public BuildIdentifier BuildIdentifier { get; }

    /// <summary>
    /// Gets the Version Number.
    /// </summary>
    public VersionNumber VersionNumber { get; }

    public int CompareTo(ReleaseVersion? other)
    {
      if (other == null)
      {
        return 1;
      }
      // The build numbers are compared in main and in main only.
      if (this.VersionNumber.IsMain() && other.VersionNumber.IsMain())
      {
        var b = this.BuildIdentifier.CompareTo(other.BuildIdentifier);
        if (b != 0)
        {
          return b;
        }
      }
      // We now compare the versions. If same type accross main branches, the build number check would have returned.
      var v = this.VersionNumber.CompareTo(other.VersionNumber);
      if (v != 0)
      {
        return v;
      }
      // Reached when VersionNumber.CompareTo returns 0, which also happens for p against r of the
      // same year and release, so the build breaks that tie.
      return this.BuildIdentifier.CompareTo(other.BuildIdentifier);
    }

    public bool Equals(ReleaseVersion? other)
    {
      return other != null && this.VersionNumber.Equals(other.VersionNumber) && this.BuildIdentifier.Equals(other.BuildIdentifier);
    }

    public override bool Equals(object? obj)
    {
      return (obj is ReleaseVersion r) && Equals(r); 
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 954854934;
        hashCode = hashCode * -1521134295 + this.VersionNumber.GetHashCode();
        hashCode = hashCode * -1521134295 + this.BuildIdentifier.GetHashCode();
        return hashCode;
      }
    }

    public override string ToString()
    {
      return $"{this.VersionNumber}-{this.BuildIdentifier}";
    }
  }
}
