using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.RemoteResources.Primitives;

namespace Dratanor.WebApi.Models.RemoteResources.V1;

/// <summary>
/// A unit is {"path", "fillRule" (as its number), "brush", "pen"}, as VectorUnitConverterNS has it.
/// </summary>
public sealed class VectorUnitConverter : JsonConverter<VectorUnit>
{
    public override VectorUnit Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        string? path = null;
        FillRule fillRule = default;
        IBrush? brush = null;
        Pen? pen = null;
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                return new VectorUnit(path!, fillRule, brush!, pen!);
            }

            string? propertyName = reader.GetString();
            reader.Read();
            switch (propertyName)
            {
                case "path": path = reader.GetString(); break;
                case "fillRule": fillRule = (FillRule)reader.GetInt32(); break;
                case "brush": brush = JsonSerializer.Deserialize<IBrush>(ref reader, options); break;
                case "pen": pen = JsonSerializer.Deserialize<Pen>(ref reader, options); break;
                default: reader.Skip(); break;
            }
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, VectorUnit value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString("path", value.Path);
        writer.WriteNumber("fillRule", (int)value.FillRule);
        writer.WriteSerialize("brush", value.Brush, options);
        writer.WriteSerialize("pen", value.Pen, options);
        writer.WriteEndObject();
    }
}
