using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters;

/// <summary>
/// A release version is its ToString form; one that does not parse reads as null.
/// </summary>
public sealed class ReleaseVersionConverter : JsonConverter<ReleaseVersion>
{
    public override ReleaseVersion? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var value = reader.TokenType == JsonTokenType.String ? reader.GetString() : null;
        try
        {
            return value == null ? null : ReleaseVersion.Parse(value);
        }
        catch (Exception ex) when (ex is ArgumentException or FormatException)
        {
            return null;
        }
    }

    public override void Write(Utf8JsonWriter writer, ReleaseVersion value, JsonSerializerOptions options)
        => writer.WriteStringValue(value.ToString());
}
