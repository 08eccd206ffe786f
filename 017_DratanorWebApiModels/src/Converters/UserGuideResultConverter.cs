/*
 * Reads and writes the user guide result, a wrapper whose only property is the items array. Read
 * skips every other property and accepts an object with no items.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.WebApi.Models.Converters;

public sealed class UserGuideResultConverter: JsonConverter<UserGuideResult>
{
    public override UserGuideResult Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        var items = ImmutableArray<UserGuideItem>.Empty;

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // An empty object {} returns a result with no items.
                return new UserGuideResult(items);
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }

            var propertyName = reader.GetString();
            reader.Read();

            switch (propertyName)
            {
                case "items":
                    // A later items property replaces any earlier one rather than adding to it.
                    items = reader.ReadImmutableArray<UserGuideItem>(options);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        // Input that ends before the wrapper closes is rejected.
        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, UserGuideResult value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        writer.WriteCollection("items", value.Items, options);

        writer.WriteEndObject();
    }
}
