/*
 * Reads and writes software metric events, of which only the v1 schema is known. Read gathers
 * properties in any order and builds the event once the object closes. Write emits the event time
 * as two tick counts, the local clock reading and the UTC offset, and Read recombines them into a
 * DateTimeOffset.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Metrics;
using v1 = Dratanor.WebApi.Models.Metrics.v1;

namespace Dratanor.WebApi.Models.Converters;

public sealed class SoftwareMetricEventConverter: JsonConverter<ISoftwareMetricEvent>
{
    public override ISoftwareMetricEvent? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        string? schema = null;
        Guid? eventType = null;
        long? eventTime = null;
        TimeSpan? eventTimeOffset = null;
        IImmutableDictionary<string, string>? observations = null;
        IImmutableDictionary<string, double>? measurements = null;

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // The schema is checked before the other fields, so a missing schema or any other
                // value is reported as NotSupportedException rather than JsonException.
                if (schema != "urn:schemas-dratanor:metrics.softwaremetricevent.v1")
                {
                    throw new NotSupportedException($"Unknown schema {schema} - no implementation type specified.");
                }

                // Every field is required, observations and measurements included.
                if (eventType is null || eventTime is null || eventTimeOffset is null || observations is null || measurements is null)
                {
                    throw new JsonException();
                }

                // The tick count is the clock time in the given offset, not UTC. The
                // DateTimeOffset constructor rejects offsets that are not whole minutes or that
                // exceed 14 hours.
                return v1.SoftwareMetricEvent.Create(eventType!.Value, new DateTimeOffset(eventTime!.Value, eventTimeOffset!.Value), observations, measurements);
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }

            var propertyName = reader.GetString();
            reader.Read();

            switch (propertyName)
            {
                case "schema":
                    schema = reader.GetString();
                    break;
                case "eventTypeId":
                    eventType = reader.GetGuid();
                    break;
                case "eventTime":
                    eventTime = reader.GetInt64();
                    break;
                case "eventTimeOffset":
                    // The offset arrives as ticks, for example 72000000000 for +02:00 (2 h × 3600
                    // s × 10,000,000 ticks per second).
                    eventTimeOffset = new TimeSpan(reader.GetInt64());
                    break;
                case "observations":
                    observations = reader.ReadDictionary<string>(options).ToImmutableDictionary();
                    break;
                case "measurements":
                    measurements = reader.ReadDictionary<double>(options).ToImmutableDictionary();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, ISoftwareMetricEvent value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        if (value is v1.SoftwareMetricEvent v1Event)
        {
            writer.WriteString("schema", "urn:schemas-dratanor:metrics.softwaremetricevent.v1");
            // DateTimeOffset.Ticks counts the local clock time, so together with the offset below
            // it restores the exact instant on Read.
            writer.WriteNumber("eventTime", v1Event.EventTime.Ticks);
            writer.WriteNumber("eventTimeOffset", v1Event.EventTime.Offset.Ticks);
            // The default Guid text form is the hyphenated one that GetGuid parses on Read.
            writer.WriteString("eventTypeId", v1Event.EventTypeId.ToString());
            writer.WriteDictionary("observations", v1Event.Observations, options);
            writer.WriteDictionary("measurements", v1Event.Measurements, options);
        }
        else
        {
            // Any other event implementation cannot be written.
            throw new NotSupportedException($"Unknown schema {value.Schema} - no converter type specified.");
        }

        writer.WriteEndObject();
    }
}
