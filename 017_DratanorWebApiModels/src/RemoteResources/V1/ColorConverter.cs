using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.RemoteResources.V1;

/// <summary>
/// Writes a colour as {"r","g","b","a"}; names are read case-insensitively, so the Newtonsoft shape
/// ("R", "G", ...) reads too.
/// </summary>
public sealed class ColorConverter : JsonConverter<Color>
{
    public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        byte r = 0, g = 0, b = 0, a = 0;
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                return new Color(r, g, b, a);
            }

            string? propertyName = reader.GetString();
            reader.Read();
            switch (propertyName?.ToLowerInvariant())
            {
                case "r": r = reader.GetByte(); break;
                case "g": g = reader.GetByte(); break;
                case "b": b = reader.GetByte(); break;
                case "a": a = reader.GetByte(); break;
                default: reader.Skip(); break;
            }
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteNumber("r", value.R);
        writer.WriteNumber("g", value.G);
        writer.WriteNumber("b", value.B);
        writer.WriteNumber("a", value.A);
        writer.WriteEndObject();
    }
}
