using System.Text.Json;
using System.Text.Json.Serialization;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Grunt.Interchange.V1.ContentModel.Serialization;

/// <summary>
/// Reads and writes a <see cref="CellValue"/> as the plain JSON value. A number without a fraction
/// that fits in 64 bits reads as a whole number.
/// </summary>
public sealed class CellValueJsonConverter : JsonConverter<CellValue>
{
    public override bool HandleNull => true;

    public override CellValue Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        reader.TokenType switch
        {
            JsonTokenType.Null => CellValue.Null(),
            JsonTokenType.True => CellValue.FromBool(true),
            JsonTokenType.False => CellValue.FromBool(false),
            JsonTokenType.Number when reader.TryGetInt64(out var integer) => CellValue.FromInt64(integer),
            JsonTokenType.Number => CellValue.FromDouble(reader.GetDouble()),
            JsonTokenType.String => CellValue.FromString(reader.GetString()!),
            _ => throw new JsonException($"A cell value cannot be read from a {reader.TokenType} token.")
        };

    public override void Write(Utf8JsonWriter writer, CellValue value, JsonSerializerOptions options)
    {
        switch (value.Kind)
        {
            case CellKind.Boolean: writer.WriteBooleanValue(value.GetBoolean()); break;
            case CellKind.Int64: writer.WriteNumberValue(value.GetInt64()); break;
            case CellKind.Double: writer.WriteNumberValue(value.GetDouble()); break;
            case CellKind.String: writer.WriteStringValue(value.GetString()); break;
            default: writer.WriteNullValue(); break;
        }
    }
}
