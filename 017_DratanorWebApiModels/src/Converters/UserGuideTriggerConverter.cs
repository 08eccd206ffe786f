/*
 * Reads and writes user guide triggers tagged by a type string: any, startup, action-metric and
 * unknown. An any trigger holds a nested list of triggers that is read and written through the
 * same collection helpers, so triggers can nest. Unlike the condition and content converters, Read
 * rejects unrecognised types instead of mapping them to an unknown object.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.WebApi.Models.Converters;

public sealed class UserGuideTriggerConverter: JsonConverter<ITrigger>
{
    public override ITrigger Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        string? type = null;
        ImmutableArray<ITrigger> triggers = ImmutableArray<ITrigger>.Empty;
        Guid? actionMetricId = null;

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // type is required. Triggers default to empty and actionMetricId to null.
                if (type is null)
                {
                    throw new JsonException();
                }

                // An action-metric trigger without an actionMetricId does not match its case and
                // falls through to the JsonException.
                return type switch
                {
                    "any" => new AnyTrigger(triggers),
                    "startup" => new StartupTrigger(),
                    "action-metric" when actionMetricId is not null => new ActionMetricTrigger(actionMetricId.Value),
                    "unknown" => new UnknownTrigger(),
                    _ => throw new JsonException()
                };
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }

            var propertyName = reader.GetString();
            reader.Read();

            switch (propertyName)
            {
                case "type":
                    type = reader.GetString();
                    break;
                case "triggers":
                    triggers = reader.ReadImmutableArray<ITrigger>(options);
                    break;
                case "actionMetricId":
                    // The id must be in the hyphenated D form, 32 hex digits in 8-4-4-4-12 groups.
                    // Other forms throw FormatException, and Write produces this same D form.
                    actionMetricId = Guid.ParseExact(reader.GetString()!, "D");
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, ITrigger value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        switch (value)
        {
            case AnyTrigger anyTrigger:
                writer.WriteString("type", "any");
                writer.WriteCollection("triggers", anyTrigger.Triggers, options);
                break;
            case StartupTrigger:
                writer.WriteString("type", "startup");
                break;
            case ActionMetricTrigger actionMetricTrigger:
                writer.WriteString("type", "action-metric");
                writer.WriteString("actionMetricId", actionMetricTrigger.ActionMetricId.ToString("D"));
                break;
            // Any trigger type without its own case is written as unknown, which Read accepts and
            // maps back to UnknownTrigger.
            case UnknownTrigger:
            default:
                writer.WriteString("type", "unknown");
                break;
        }

        writer.WriteEndObject();
    }
}
