/*
 * Reads and writes software metrics whose schema property chooses between the v1 and v2 shapes.
 * Read walks the object token by token, collecting each known property into a local and skipping
 * the rest. It builds an object only when the closing brace arrives, so properties may appear in
 * any order. Both shapes use the same JSON property names and differ in the schema URN and in how
 * the version is handled. Events go through the reader and writer collection helpers with the same
 * options.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Metrics;
using v1 = Dratanor.WebApi.Models.Metrics.v1;
using v2 = Dratanor.WebApi.Models.Metrics.v2;

namespace Dratanor.WebApi.Models.Converters;

public sealed class SoftwareMetricConverter: JsonConverter<ISoftwareMetric>
{
    public override ISoftwareMetric? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        string? schema = null;
        string? sessionId = null;
        string? softwareId = null;
        string? version = null;
        string? clientId = null;
        string? userId = null;
        ImmutableArray<ISoftwareMetricEvent> events = ImmutableArray<ISoftwareMetricEvent>.Empty;

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // sessionId, softwareId and version are required for both schemas. clientId and
                // userId may be absent and stay null, and a missing events array leaves an empty
                // one.
                if (sessionId is null || softwareId is null || version is null)
                {
                    throw new NotSupportedException($"Unknown schema {schema} - no implementation type specified.");
                }

                // A missing or unrecognised schema matches no case and falls through to the
                // JsonException below.
                switch (schema)
                {
                    case "urn:schemas-dratanor:metrics.softwaremetric.v1":
                        // v1 parses version as a System.Version such as "1.2.3". The v1 and v2
                        // Create methods take clientId, userId and events in different orders.
                        return v1.SoftwareMetric.Create(sessionId, softwareId, Version.Parse(version), clientId, userId, events);
                    case "urn:schemas-dratanor:metrics.softwaremetric.v2":
                        return v2.SoftwareMetric.Create(sessionId, softwareId, ReleaseVersion.Parse(version), events, clientId, userId);
                }
                throw new JsonException();
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }

            var propertyName = reader.GetString();
            // Advances from the property name onto its value. Each case below must consume the
            // whole value so that the next Read lands on the next property name or on the closing
            // brace.
            reader.Read();

            switch (propertyName)
            {
                case "schema":
                    schema = reader.GetString();
                    break;
                case "sessionId":
                    sessionId = reader.GetString();
                    break;
                case "softwareId":
                    softwareId = reader.GetString();
                    break;
                case "version":
                    version = reader.GetString();
                    break;
                case "clientId":
                    clientId = reader.GetString();
                    break;
                case "userId":
                    userId = reader.GetString();
                    break;
                case "events":
                    events = reader.ReadImmutableArray<ISoftwareMetricEvent>(options);
                    break;
                default:
                    // Skip passes over the whole value, including any nested object or array, so
                    // unknown properties are ignored.
                    reader.Skip();
                    break;
            }
        }

        // Reached only when the input ends before the object is closed.
        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, ISoftwareMetric value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        if (value is v1.SoftwareMetric v1SoftwareMetric)
        {
            writer.WriteString("schema", "urn:schemas-dratanor:metrics.softwaremetric.v1");
            writer.WriteString("sessionId", v1SoftwareMetric.SessionId);
            writer.WriteString("softwareId", v1SoftwareMetric.SoftwareId);
            writer.WriteString("version", v1SoftwareMetric.Version.ToString(v1SoftwareMetric.Version.Build < 0 ? 2 : 3));
            writer.WriteOptionalString("clientId", v1SoftwareMetric.ClientId);
            writer.WriteOptionalString("userId", v1SoftwareMetric.UserId);
            writer.WriteCollection("events", v1SoftwareMetric.Events, options);
        }
        else if (value is v2.SoftwareMetric v2SoftwareMetric)
        {
            writer.WriteString("schema", "urn:schemas-dratanor:metrics.softwaremetric.v2");
            writer.WriteString("sessionId", v2SoftwareMetric.SessionId);
            writer.WriteString("softwareId", v2SoftwareMetric.SoftwareId);
            // Unlike v1, the version goes through the serializer with the given options, so its
            // JSON form depends on how those options handle ReleaseVersion.
            writer.WriteSerialize("version", v2SoftwareMetric.Version, options);
            writer.WriteOptionalString("clientId", v2SoftwareMetric.ClientId);
            writer.WriteOptionalString("userId", v2SoftwareMetric.UserId);
            writer.WriteCollection("events", v2SoftwareMetric.Events, options);
        }
        else
        {
            // Any other ISoftwareMetric implementation cannot be written.
            throw new NotSupportedException($"Unknown schema {value.Schema} - no converter type specified.");
        }

        writer.WriteEndObject();
    }
}
