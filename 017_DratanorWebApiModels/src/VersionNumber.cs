using System;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models
{
  /// <summary>
  /// Holds year, release, type letter and revision, and ToString gives for example "21.3-p2".
  /// Ordering and equality follow different rules; see CompareTo.
  /// </summary>
  [JsonConverter(typeof(Converters.VersionNumberConverter))]
  [Newtonsoft.Json.JsonConverter(typeof(Converters.Newtonsoft.VersionNumberConverterNS))]
  public sealed class VersionNumber : IComparable<VersionNumber>, IEquatable<VersionNumber>
  {
    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="year">Year of version, eg. "20"</param>
    /// <param name="release">Release number, eg "1"</param>
    /// <param name="type">Type, ie. "d", "m", "p" or "r".</param>
    public VersionNumber(int year, int release, string type)
      : this(year, release, type, 0)
    {
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="year">Year of version, eg. "20"</param>
    /// <param name="release">Release number, eg "1"</param>
    /// <param name="type">Type, ie. "d", "m", "p" or "r".</param>
    /// <param name="revision">Revision, 0 if not defined.</param>
    public VersionNumber(int year, int release, string type, int revision)
    {
      this.Year = year;
      this.Release = release;
      this.Type = type;
      this.Revision = revision;
    }

    /// <summary>
    /// Gets the release. For instance, the release is 1 in "20.1-p2"
    /// </summary>
    public int Release { get; }

    /// <summary>
    /// Gets the optional revision. If not defined, it will be 0.
    /// </summary>
    public int Revision { get; }

    /// <summary>
    /// Gets the Type. Possible values are "d" (development), "m" (main), "p" (patch) and "r".
    /// </summary>
    public string Type { get; }

    /// <summary>
    /// Gets the year (eg; 19, 20).
    /// </summary>
    public int Year { get; }

    /// <summary>
    /// Returns true if the type is "m", "p" or "r", ie. it's not a development version.
    /// </summary>
    public bool IsMain()
    {
      // Only "d" counts as non-main, and any type string outside d, m, p and r is also non-main.
      return this.Type == "m" || this.Type == "p" || this.Type == "r";
    }

    public int CompareTo(object? obj)
    {
      // Anything that is not a VersionNumber, including null, ranks below this instance.
      return this.CompareTo(obj as VersionNumber);
    }

    public int CompareTo(VersionNumber? other)
    {
      if (other == null)
      {
        return 1;
      }
      // Order is year, then release, then type. Type letters compare as strings, so d < m < p and
      // r. For example, 21.3-m0 < 21.3-p1 < 21.4-d0.
      int i;
      i = this.Year.CompareTo(other.Year);
      if (i != 0)
      {
        return i;
      }
      i = this.Release.CompareTo(other.Release);
      if (i != 0)
      {
        return i;
      }
      // After year & release: p and r are considered equal to each other,
      // the same type p or r compares revisions, otherwise the type decides.
      switch (this.Type)
      {
        // Revisions count only between two p or two r versions. So 21.3-p2 against 21.3-r5 ties,
        // and so does 21.3-d1 against 21.3-d4. A tie does not make Equals true, since Equals also
        // checks type and revision.
        case "p":
          if (other.Type == "p")
          {
            return this.Revision.CompareTo(other.Revision);
          }
          else if (other.Type == "r")
          {
            // p-r, cannot be equal.
            return 0;
          }
          else
          {
            // p-d, p-m
            return this.Type.CompareTo(other.Type);
          }
        case "r":
          if (other.Type == "p")
          {
            // r-p, cannot be equal.
            return 0;
          }
          else if (other.Type == "r")
          {
            return this.Revision.CompareTo(other.Revision);
          }
          else
          {
            // r-d, r-m
            return this.Type.CompareTo(other.Type);
          }
        default:
          // d-m, m-d, m-m and d or m against p or r
          return this.Type.CompareTo(other.Type);
      }
    }

    /// <summary>
    /// All four fields must match, so "p" and "r" with the same numbers are never equal.
    /// </summary>
    public bool Equals(VersionNumber? other)
    {
      return other != null
        && this.Year == other.Year
        && this.Release == other.Release
        && this.Type == other.Type
        && this.Revision == other.Revision;
    }

    public override bool Equals(object? obj)
    {
      return obj is VersionNumber v && this.Equals(v);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 59549059;
        hashCode = hashCode * -1521134295 + this.Year.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Type.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Release.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Revision.GetHashCode();
        return hashCode;
      }
    }

    /// <summary>
    /// Returns string of the format YEAR.RELEASE-TypeREV, eg. 20.1-p0.
    /// </summary>
    public override string ToString()
    {
      return $"{this.Year}.{this.Release}-{this.Type}{this.Revision}";
    }
  }
}
