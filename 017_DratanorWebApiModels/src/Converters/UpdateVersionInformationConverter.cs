/*
 * Reads and writes update version information objects. Read collects the properties in any order,
 * skipping unknown ones, and builds the object when the closing brace is reached. Write emits
 * every property, passing the release version through the serializer and the release notes through
 * the collection helper, both with the same options.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters;

public sealed class UpdateVersionInformationConverter: JsonConverter<UpdateVersionInformation>
{
    public override UpdateVersionInformation? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        string? url = null;
        string? checksum = null;
        string? updaterChecksum = null;
        string? updaterRunner = null;
        string? updaterUrl = null;
        ImmutableArray<VersionReleaseNote> releaseNotes = ImmutableArray<VersionReleaseNote>.Empty;
        ReleaseVersion? releaseVersion = null;

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // All five strings and the release version are required. Release notes are
                // optional and default to an empty array.
                if (url is null || checksum is null || updaterChecksum is null || updaterRunner is null || updaterUrl is null || releaseVersion is null)
                {
                    throw new JsonException();
                }
                // The constructor's argument order differs from the JSON: releaseVersion comes
                // first, and updaterUrl comes before updaterChecksum and updaterRunner.
                return new UpdateVersionInformation(releaseVersion, url, releaseNotes, checksum, updaterUrl, updaterChecksum, updaterRunner);
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }

            var propertyName = reader.GetString();
            // Moves onto the property's value. Each case consumes the full value so that the next
            // Read reaches the following property name or the end of the object.
            reader.Read();

            switch (propertyName)
            {
                case "url":
                    url = reader.GetString();
                    break;
                case "checksum":
                    checksum = reader.GetString();
                    break;
                case "updaterChecksum":
                    updaterChecksum = reader.GetString();
                    break;
                case "updaterRunner":
                    updaterRunner = reader.GetString();
                    break;
                case "updaterUrl":
                    updaterUrl = reader.GetString();
                    break;
                case "releaseNotes":
                    releaseNotes = reader.ReadImmutableArray<VersionReleaseNote>(options);
                    break;
                case "releaseVersion":
                    // The nested value is read through the serializer with these options. A JSON
                    // null yields null, which then fails the required-field check above.
                    releaseVersion = JsonSerializer.Deserialize<ReleaseVersion>(ref reader, options);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        // Input ended before the object closed.
        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, UpdateVersionInformation value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        writer.WriteSerialize("releaseVersion", value.ReleaseVersion, options);
        writer.WriteString("url", value.Url);
        writer.WriteString("checksum", value.Checksum);
        writer.WriteString("updaterChecksum", value.UpdaterChecksum);
        writer.WriteString("updaterUrl", value.UpdaterUrl);
        writer.WriteString("updaterRunner", value.UpdaterRunner);
        writer.WriteCollection("releaseNotes", value.ReleaseNotes, options);

        writer.WriteEndObject();
    }
}
