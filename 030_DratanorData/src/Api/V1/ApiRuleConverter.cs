/*
 * Converts ApiRule to and from JSON by hand. Read walks the tokens of one object, filling in
 * identifier, settings and targets, and Write emits them in a fixed order. Setting values are read
 * through ApiDataSeriesConverter.GetValue and written by the serializer with the same options, and
 * targets go through the serializer in both directions.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.Data.Api.V1;

/// <summary>
/// Reads and writes a rule as <c>{ "identifier": ..., "settings": { key: value, ... }, "targets": { ... } }</c>;
/// setting values are strings, numbers, booleans or null, read as <see cref="ApiDataSeriesConverter"/> reads values.
/// </summary>
public sealed class ApiRuleConverter : JsonConverter<ApiRule>
{
    public override ApiRule? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // The reader must sit on the object's start token; on success it is left on the matching
        // end token.
        if (reader.TokenType != JsonTokenType.StartObject)
            throw new JsonException();

        // Properties may be absent. Settings then stay empty, while identifier and targets stay
        // null and are passed on to ApiRule as null.
        string? identifier = null;
        var settings = ImmutableDictionary<string, object>.Empty;
        ApiRuleTargets? targets = null;

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
                return new ApiRule(identifier!, settings, targets!);
            if (reader.TokenType != JsonTokenType.PropertyName)
                throw new JsonException();

            string? propertyName = reader.GetString();
            reader.Read();
            // Names match regardless of case. Unknown properties are skipped whole, and a property
            // that appears twice keeps its last value.
            switch (propertyName?.ToLowerInvariant())
            {
                case "identifier":
                    identifier = reader.GetString();
                    break;
                case "settings":
                    if (reader.TokenType != JsonTokenType.StartObject)
                        throw new JsonException();
                    var builder = ImmutableDictionary.CreateBuilder<string, object>();
                    // Each pass reads a key, steps to its value and stores it, so a repeated key
                    // keeps the last value. The loop stops on the settings object's end token,
                    // which the outer loop then steps past.
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
                    {
                        var key = reader.GetString()!;
                        reader.Read();
                        builder[key] = ApiDataSeriesConverter.GetValue(ref reader, options)!;
                    }
                    settings = builder.ToImmutable();
                    break;
                case "targets":
                    targets = JsonSerializer.Deserialize<ApiRuleTargets>(ref reader, options);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        // Input that ends before the object closes is an error.
        throw new JsonException();
    }

    /// <summary>
    /// All three properties are always written, even when settings is empty, and each setting value
    /// is serialized by its runtime type.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, ApiRule value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString("identifier", value.Identifier);
        writer.WriteStartObject("settings");
        foreach (var (key, setting) in value.Settings)
        {
            writer.WritePropertyName(key);
            JsonSerializer.Serialize(writer, setting, options);
        }
        writer.WriteEndObject();
        writer.WritePropertyName("targets");
        JsonSerializer.Serialize(writer, value.Targets, options);
        writer.WriteEndObject();
    }
}
