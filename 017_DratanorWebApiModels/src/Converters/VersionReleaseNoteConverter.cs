/*
 * Converts a release note to and from a JSON object, storing its timestamp as a raw DateTime tick
 * count rather than a date string.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters;

public sealed class VersionReleaseNoteConverter : JsonConverter<VersionReleaseNote>
{
    public override VersionReleaseNote Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        (string version, long date, string notes) = JsonExtensions.ReadTuple<string, long, string>(
            ref reader,
            ("version", "timestamp", "notes"),
            options
        );

        // The ticks are always read back as UTC; for example a timestamp of 0 becomes midnight on
        // 1 January 0001 UTC, whatever Kind the written value had.
        return new VersionReleaseNote(version, new DateTime(date, DateTimeKind.Utc), notes);
    }

    public override void Write(Utf8JsonWriter writer, VersionReleaseNote value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        writer.WriteString("version", value.Version);
        // Only Ticks is written and the DateTimeKind is dropped, so a local time is read back as
        // that same clock time labelled UTC.
        writer.WriteNumber("timestamp", value.Timestamp.Ticks);
        writer.WriteString("notes", value.Notes);

        writer.WriteEndObject();
    }
}
