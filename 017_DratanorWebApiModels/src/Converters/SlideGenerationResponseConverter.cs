/*
 * Converts slide generation responses to and from JSON objects whose format property picks the
 * concrete type. Deprecated responses carry only the format, while MagicClipboardV1 responses also
 * carry a result. Reading parses the whole object into a node tree first, so property order does
 * not matter. Writing parses the stored result text back into JSON, so it is emitted as nested
 * JSON rather than as a quoted string.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Ai;

namespace Dratanor.WebApi.Models.Converters;

public sealed class SlideGenerationResponseConverter: JsonConverter<ISlideGenerationResponse>
{
    public override ISlideGenerationResponse? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Parsing into a node consumes the entire object from the reader, which leaves the reader
        // on the object's last token as a converter must.
        var root = JsonNode.Parse(ref reader, new JsonNodeOptions { PropertyNameCaseInsensitive = options.PropertyNameCaseInsensitive });

        var format = root!["format"]?.GetValue<string>();
        // ToString turns the result node, whatever its shape, into text; Write later parses that
        // text back into JSON.
        var result = root!["result"]?.ToString();

        switch (format)
        {
            case "deprecated":
                return new SlideGenerationDeprecatedResponse();
            case "MagicClipboardV1":
                if (result is not null)
                {
                    return new SlideGenerationResponse(result);
                }
                // A MagicClipboardV1 object without a result is rejected, as is any other or
                // missing format below.
                throw new JsonException();
            default:
                throw new JsonException();
        }
    }

    public override void Write(Utf8JsonWriter writer, ISlideGenerationResponse value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        if (value is SlideGenerationDeprecatedResponse)
        {
            writer.WriteString("format", "deprecated");
        }
        else if (value is SlideGenerationResponse _response)
        {
            writer.WriteString("format", "MagicClipboardV1");

            var result = JsonNode.Parse(_response.Result, new JsonNodeOptions { PropertyNameCaseInsensitive = options.PropertyNameCaseInsensitive });
            writer.WriteSerialize("result", result, null);
        }
        else
        {
            throw new JsonException("Unknown type of 'ISlideGenerationResponse'");
        } 

        writer.WriteEndObject();
    }
}
