/*
 * System.Text.Json converter that turns colour schemes into JSON objects and back, choosing the
 * kind by a "type" tag. Read gathers the known properties in any order and builds the scheme only
 * when the closing brace arrives. Write emits the same property names, so a discrete scheme
 * written here reads back as an equal DiscreteColorScheme. Any other scheme is written as a bare
 * type tag and reads back as UnknownColorScheme.
 */
#nullable enable annotations

using System;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.WebApi.Models.StylePreferences
{
    public sealed class ColorSchemeConverter : JsonConverter<IColorScheme>
    {
        public override IColorScheme? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Each scheme must start as a JSON object; any other token is rejected.
            if (reader.TokenType != JsonTokenType.StartObject) throw new JsonException();

            Guid? key = null;
            string? name = null;
            string? type = null;
            // Starting empty lets a scheme with no "colors" property still get a usable array.
            ImmutableArray<(byte Red, byte Green, byte Blue, byte Alpha)> colors = ImmutableArray<(byte Red, byte Green, byte Blue, byte Alpha)>.Empty;
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndObject)
                {
                    // A discrete scheme with no key makes key!.Value throw
                    // InvalidOperationException. A missing or unrecognised type, e.g.
                    // {"type":"unknown"}, yields UnknownColorScheme.
                    return type switch
                    {
                        "discrete-colorscheme" => new DiscreteColorScheme(key!.Value, name!, colors!),
                        _ => new UnknownColorScheme(),
                    };
                }
                else if (reader.TokenType != JsonTokenType.PropertyName) throw new JsonException();

                var propertyName = reader.GetString();
                // Moves from the property name onto its value before the switch reads it.
                reader.Read();
                switch (propertyName)
                {
                    case "type":
                        type = reader.GetString();
                        break;
                    case "key":
                        // Guid.Parse throws FormatException on text that is not a GUID.
                        key = Guid.Parse(reader.GetString()!);
                        break;
                    case "name":
                        name = reader.GetString();
                        break;
                    case "colors":
                        colors = reader.ReadImmutableArray((ref Utf8JsonReader itemReader, JsonSerializerOptions itemOptions) => itemReader.ReadTuple<byte, byte, byte, byte>(("red", "green", "blue", "alpha"), null), options);
                        break;
                    default:
                        // Skip passes over the whole value, including nested objects and arrays,
                        // so unknown properties are ignored.
                        reader.Skip();
                        break;
                }
            }
            // Reached only when the input ends before the object closes.
            throw new JsonException();
        }

        public override void Write(Utf8JsonWriter writer, IColorScheme value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            if (value is DiscreteColorScheme discreteColorScheme)
            {
                writer.WriteString("type", "discrete-colorscheme");
                // The "D" format gives 32 hex digits with hyphens, which Guid.Parse reads back.
                writer.WriteString("key", discreteColorScheme.Key.ToString("D"));
                writer.WriteString("name", discreteColorScheme.Name);
                writer.WriteCollection("colors", discreteColorScheme.Colors, (writer, value, options) =>
                {
                    writer.WriteStartObject();
                    // Item1 to Item4 are Red, Green, Blue and Alpha, in that order.
                    writer.WriteNumber("red", value.Item1);
                    writer.WriteNumber("green", value.Item2);
                    writer.WriteNumber("blue", value.Item3);
                    writer.WriteNumber("alpha", value.Item4);
                    writer.WriteEndObject();
                }, options);
            }
            else
            {
                // Only the tag is written, so other scheme kinds keep no details on a round trip.
                writer.WriteString("type", UnknownContent.TYPE);
            }
            writer.WriteEndObject();
        }
    }
}
