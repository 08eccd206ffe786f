/*
 * Reads and writes user guide conditions tagged by a type string. Read parses the whole object
 * into a node tree, so type may come after the other fields. It maps trial-days-left and
 * metadata-value to their own classes.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.WebApi.Models.Converters;

public sealed class UserGuideConditionConverter: JsonConverter<ICondition>
{
    public override ICondition Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A JSON null literal parses to a null node and is rejected here.
        var root = JsonNode.Parse(ref reader, new JsonNodeOptions { PropertyNameCaseInsensitive = options.PropertyNameCaseInsensitive }) ?? throw new JsonException();
        var type = root["type"]!.GetValue<string>();

        // Unrecognised types do not fail and become UnknownCondition. Its written form keeps only
        // type "unknown", so the other fields are lost on a round trip.
        return type switch
        {
            "trial-days-left" => new TrialDaysLeftCondition(root["daysLeft"]!.GetValue<int>()),
            "metadata-value" => new MetadataValueCondition(root["key"]!.GetValue<string>(), root["value"]!.GetValue<string>()),
            _ => new UnknownCondition(),
        };
    }

    public override void Write(Utf8JsonWriter writer, ICondition value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        switch (value)
        {
            case TrialDaysLeftCondition trialDaysLeftTrigger:
                writer.WriteString("type", "trial-days-left");
                writer.WriteNumber("daysLeft", trialDaysLeftTrigger.DaysLeft);
                break;
            case MetadataValueCondition metadataValueCondition:
                writer.WriteString("type", "metadata-value");
                writer.WriteString("key", metadataValueCondition.Key);
                writer.WriteString("value", metadataValueCondition.Value);
                break;
            // Any condition type without its own case is also written as unknown, which Read turns
            // back into UnknownCondition.
            case UnknownCondition:
            default:
                writer.WriteString("type", "unknown");
                break;
        }

        writer.WriteEndObject();
    }
}
