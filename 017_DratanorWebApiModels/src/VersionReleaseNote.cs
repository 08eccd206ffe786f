/*
 * Immutable release note that pairs a version string and a timestamp with required notes text.
 * Each JSON library uses the converter class named in its attribute.
 */
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using System;
using System.Collections.Generic;

namespace Dratanor.WebApi.Models
{
  [global::Newtonsoft.Json.JsonConverter(typeof(VersionReleaseNoteConverterNS))]
  [System.Text.Json.Serialization.JsonConverter(typeof(VersionReleaseNoteConverter))]
  public sealed class VersionReleaseNote
  {
    public VersionReleaseNote(string version, DateTime timestamp, string notes)
    {
      Version = version;
      Timestamp = timestamp;
      // Only notes are null-checked here. Version may be null and still compares and hashes
      // through EqualityComparer.
      Notes = notes ?? throw new ArgumentNullException(nameof(notes));
    }

    public string Notes { get; }

    public DateTime Timestamp { get; }

    public string Version { get; }

    public override bool Equals(object obj)
    {
      return obj is VersionReleaseNote note &&
             Notes == note.Notes &&
             Timestamp.Equals(note.Timestamp) &&
             EqualityComparer<string>.Default.Equals(Version, note.Version);
    }

    public override int GetHashCode()
    {
      // Hashing uses Version alone, so notes that differ only in text or timestamp share a hash
      // yet stay unequal under Equals.
      int hashCode = 277769009;
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Version);
      return hashCode;
    }
  }
}
