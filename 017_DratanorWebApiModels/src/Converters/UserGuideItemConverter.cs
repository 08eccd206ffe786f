/*
 * Reads and writes a single user guide item made of an id, a trigger, a list of conditions and a
 * content. Read collects properties in any order and builds the item on the closing brace. The
 * trigger and content are handed to the serializer with the same options, so whatever converters
 * those options register for ITrigger and IContent decode them.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.WebApi.Models.Converters;

public sealed class UserGuideItemConverter: JsonConverter<UserGuideItem>
{
    public override UserGuideItem Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        string? id = null;
        ITrigger? trigger = null;
        ImmutableArray<ICondition> conditions = ImmutableArray<ICondition>.Empty;
        IContent? content = null;

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // id, trigger and content are required, while a missing conditions array leaves an
                // empty one.
                if (id is null || trigger is null || content is null)
                {
                    throw new JsonException();
                }
                return new UserGuideItem(id, trigger, conditions, content);
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }

            var propertyName = reader.GetString();
            reader.Read();

            switch (propertyName)
            {
                case "id":
                    id = reader.GetString();
                    break;
                case "trigger":
                    // JsonSerializer.Deserialize with a ref reader consumes the whole nested
                    // object, leaving the reader on its last token for the loop's next Read.
                    trigger = JsonSerializer.Deserialize<ITrigger>(ref reader, options);
                    break;
                case "conditions":
                    conditions = reader.ReadImmutableArray<ICondition>(options);
                    break;
                case "content":
                    content = JsonSerializer.Deserialize<IContent>(ref reader, options);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, UserGuideItem value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        writer.WriteString("id", value.Id);
        writer.WriteSerialize("trigger", value.Trigger, options);
        writer.WriteCollection("conditions", value.Conditions, options);
        writer.WriteSerialize("content", value.Content, options);
        writer.WriteEndObject();
    }
}
