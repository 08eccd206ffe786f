using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;

namespace Dratanor.WebApi.Models.RemoteResources.V1;

/// <summary>
/// A pen is {"color", "thickness"}, as PenConverterNS has it.
/// </summary>
public sealed class PenConverter : JsonConverter<Pen>
{
    public override Pen Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        Color? color = null;
        double thickness = 0;
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                return new Pen(color!, thickness);
            }

            string? propertyName = reader.GetString();
            reader.Read();
            switch (propertyName)
            {
                case "color": color = JsonSerializer.Deserialize<Color>(ref reader, options); break;
                case "thickness": thickness = reader.GetDouble(); break;
                default: reader.Skip(); break;
            }
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, Pen value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteSerialize("color", value.Color, options);
        writer.WriteNumber("thickness", value.Thickness);
        writer.WriteEndObject();
    }
}
