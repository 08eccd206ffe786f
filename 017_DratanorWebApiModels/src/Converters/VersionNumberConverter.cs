/*
 * Converts a VersionNumber to and from a JSON object with year, release, type and revision
 * properties, reading them through JsonExtensions.ReadTuple.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters;

public sealed class VersionNumberConverter : JsonConverter<VersionNumber>
{
    /// <summary>
    /// Read and Write share these names, so renaming one constant changes both directions together.
    /// </summary>
    private const string c_release = "release";

    private const string c_revision = "revision";

    private const string c_type = "type";

    private const string c_year = "year";

    public override VersionNumber Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        (int year, int release, string type, int revision) = JsonExtensions.ReadTuple<int, int, string, int>(
            ref reader,
            (c_year, c_release, c_type, c_revision),
            options
        );

        return new VersionNumber(year, release, type, revision);
    }

    public override void Write(Utf8JsonWriter writer, VersionNumber value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        writer.WriteNumber(c_year, value.Year);
        writer.WriteNumber(c_release, value.Release);
        writer.WriteString(c_type, value.Type);
        writer.WriteNumber(c_revision, value.Revision);

        writer.WriteEndObject();
    }
}
