using System.Text.Json;
using System.Text.Json.Serialization;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Grunt.Interchange.V1.ContentModel.Serialization;

/// <summary>
/// Reads and writes a <see cref="HexColor"/> as its #RRGGBB or #AARRGGBB string.
/// </summary>
public sealed class HexColorJsonConverter : JsonConverter<HexColor>
{
    public override HexColor Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var value = reader.GetString();
        // Only "#" followed by six or eight hexadecimal digits is a colour.
        if (value is null || value.Length is not (7 or 9) || value[0] != '#' || !value.AsSpan(1).ToString().All(Uri.IsHexDigit))
            throw new JsonException($"'{value}' is not a #RRGGBB or #AARRGGBB colour.");
        return new HexColor(value);
    }

    public override void Write(Utf8JsonWriter writer, HexColor value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value.Value);
}
