using System;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models
{
  /// <summary>
  /// The BuildIdentifier holds how many builds of the <see cref="VersionNumber"/> that's been done. Formatted like YYYBBB where YYY is Assembly Version Major - 20,
  /// and BBB is Assembly Version Build. Value between 3999 and 99999.
  /// </summary>
  [JsonConverter(typeof(Converters.BuildIdentifierConverter))]
  [Newtonsoft.Json.JsonConverter(typeof(Converters.Newtonsoft.BuildIdentifierConverterNS))]
  public sealed class BuildIdentifier : IComparable<BuildIdentifier>, IEquatable<BuildIdentifier>
  {
    private const int c_year = 20;

    /// <summary>
    /// Converts an Assembly Version to a <see cref="BuildIdentifier"/>.
    /// </summary>
    public static BuildIdentifier FromAssemblyVersion(Version version)
    {
      // Assembly version 24.0.5 gives year 4 and build "005", so the identifier is 4005. Likewise
      // 41.0.123 gives 21123.
      var year = version.Major - c_year;
      // Padding to three digits keeps the build part fixed-width, so ToAssemblyVersion can split
      // it back off the end.
      var build = version.Build.ToString().PadLeft(version.Build > 99 ? 0 : 3, '0');
      var id = int.Parse($"{year}{build}");
      return new BuildIdentifier(id);
    }

    /// <summary>
    /// Parses a string into a number.
    /// </summary>
    public static BuildIdentifier Parse(string input)
    {
      // int.TryParse fails on null, empty or non-numeric input. A numeric value out of range
      // throws from the constructor instead.
      var success = int.TryParse(input, out var id);
      if (!success)
      {
        throw new ArgumentException($"Could not parse build identifier '{input}'");
      }
      return new BuildIdentifier(id);
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="buildNumber">A number between 3999 and 99999</param>
    /// <exception cref="ArgumentException">If buildNumber is not in that range.</exception>
    public BuildIdentifier(int buildNumber)
    {
      // The lower bound 3999 is year 3 with build 999, and the upper bound 99999 is year 99 with
      // build 999.
      if (buildNumber > 99999 || buildNumber < 3999)
      {
        throw new ArgumentException("buildNumber must be between 3999-99999");
      }
      this.Identifier = buildNumber;
    }

    /// <summary>
    /// Gets the numeric identifier
    /// </summary>
    public int Identifier { get; }

    public int CompareTo(BuildIdentifier? other)
    {
      if (other == null)
      {
        return 1;
      }
      return this.Identifier.CompareTo(other.Identifier);
    }

    public bool Equals(BuildIdentifier? other)
    {
      return this.Identifier == other?.Identifier;
    }

    public override bool Equals(object? obj)
    {
      return (obj is BuildIdentifier b) && Equals(b); 
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 37841733;
        hashCode = hashCode * -1521134295 + this.Identifier.GetHashCode();
        return hashCode;
      }
    }

    /// <summary>
    /// Converts the identifier to an Assembly Version.
    /// </summary>
    public Version ToAssemblyVersion()
    {
      var str = this.Identifier.ToString();
      // Four-digit identifiers carry a one-digit year and five-digit identifiers a two-digit year.
      // So 4005 gives 24.0.5, and 21123 gives 41.0.123.
      var start = str.Length > 4 ? 2 : 1;
      var year = str.Substring(0, start);
      var build = str.Substring(start);
      return new Version(c_year + int.Parse(year), 0, int.Parse(build));
    }

    /// <summary>
    /// Returns string representation of the numeric identifier.
    /// </summary>
    public override string ToString()
    {
      return this.Identifier.ToString();
    }
  }
}
