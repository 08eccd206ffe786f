using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters;

/// <summary>
/// A build identifier is its number as a string; one that does not parse reads as null.
/// </summary>
public sealed class BuildIdentifierConverter : JsonConverter<BuildIdentifier>
{
    public override BuildIdentifier? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var value = reader.TokenType == JsonTokenType.String ? reader.GetString() : null;
        try
        {
            return value == null ? null : BuildIdentifier.Parse(value);
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    public override void Write(Utf8JsonWriter writer, BuildIdentifier value, JsonSerializerOptions options)
        => writer.WriteStringValue(value.ToString());
}
