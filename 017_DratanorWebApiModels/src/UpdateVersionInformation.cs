/*
 * Describes one available update: the release version, asset url and checksum, release notes, and
 * the updater's url, checksum and runner path. It is immutable after construction and compares by
 * value across all seven members. It is serialized through the named custom converters for both
 * System.Text.Json and Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models
{
  [JsonConverter(typeof(Converters.UpdateVersionInformationConverter))]
  [Newtonsoft.Json.JsonConverter(typeof(Converters.Newtonsoft.UpdateVersionInformationConverterNS))]
  public sealed class UpdateVersionInformation
  {
    public UpdateVersionInformation(
      ReleaseVersion releaseVersion,
      string url,
      ImmutableArray<VersionReleaseNote> releaseNotes,
      string checksum,
      string updaterUrl,
      string updaterChecksum,
      string updaterRunner)
    {
      this.ReleaseVersion = releaseVersion;
      this.Url = url;
      this.ReleaseNotes = releaseNotes;
      // Only the checksum and the three updater strings are null-checked here; releaseVersion, url
      // and releaseNotes are stored as given.
      this.Checksum = checksum ?? throw new ArgumentNullException(nameof(checksum));
      this.UpdaterUrl = updaterUrl ?? throw new ArgumentNullException(nameof(updaterUrl));
      this.UpdaterChecksum = updaterChecksum ?? throw new ArgumentNullException(nameof(updaterChecksum));
      this.UpdaterRunner = updaterRunner ?? throw new ArgumentNullException(nameof(updaterRunner));
    }

    /// <summary>
    /// Gets the checksum of the asset.
    /// </summary>
    public string Checksum { get; }

    /// <summary>
    /// Gets the release notes.
    /// </summary>
    public ImmutableArray<VersionReleaseNote> ReleaseNotes { get; }

    /// <summary>
    /// Gets the ReleaseVersion.
    /// </summary>
    public ReleaseVersion ReleaseVersion { get; }

    /// <summary>
    /// Gets the checksum of the updater.
    /// </summary>
    public string UpdaterChecksum { get; }

    /// <summary>
    /// Gets the updater runner path (eg. "Contents/Scripts/Updater.{ARCH}.exe").
    /// </summary>
    public string UpdaterRunner { get; }

    /// <summary>
    /// Gets the updater url (eg. "Resources/Updater.dmg").
    /// </summary>
    public string UpdaterUrl { get; }

    /// <summary>
    /// Gets the Url of the asset.
    /// </summary>
    public string Url { get; }

    public override bool Equals(object? obj)
    {
      // ReleaseVersion.Equals compares version number and build. The release notes must match
      // element by element, in the same order, using the elements' default equality.
      return obj is UpdateVersionInformation v 
        && this.ReleaseVersion.Equals(v.ReleaseVersion) 
        && this.Url == v.Url
        && this.Checksum == v.Checksum
        && this.UpdaterChecksum == v.UpdaterChecksum
        && this.UpdaterRunner == v.UpdaterRunner
        && this.UpdaterUrl == v.UpdaterUrl
        && this.ReleaseNotes.SequenceEqual(v.ReleaseNotes);
    }

    public override int GetHashCode()
    {
      // ReleaseNotes is left out of the hash while Equals includes it. That still keeps the
      // contract, since instances equal under Equals agree on every hashed field, but updates that
      // differ only in their notes share a hash code. The ReleaseVersion hash goes through
      // EqualityComparer.Default, which gives 0 for null.
      var hashCode = -341351259;
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Url);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Checksum);
      hashCode = hashCode * -1521134295 + EqualityComparer<ReleaseVersion>.Default.GetHashCode(this.ReleaseVersion);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.UpdaterChecksum);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.UpdaterRunner);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.UpdaterUrl);
      return hashCode;
    }
  }
}
