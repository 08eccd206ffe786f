using System;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;

namespace Dratanor.WebApi.Models.FeatureFlags;

/// <summary>
/// The result is {"featureFlagStates": [...]}.
/// </summary>
public sealed class FeatureFlagResultConverter : JsonConverter<FeatureFlagResult>
{
    public override FeatureFlagResult Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        var states = ImmutableArray<FeatureFlagState>.Empty;
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                return new FeatureFlagResult(states);
            }

            string? propertyName = reader.GetString();
            reader.Read();
            if (propertyName == "featureFlagStates")
            {
                states = reader.ReadImmutableArray<FeatureFlagState>(options);
            }
            else
            {
                reader.Skip();
            }
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, FeatureFlagResult value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteCollection("featureFlagStates", value.FeatureFlagStates, options);
        writer.WriteEndObject();
    }
}
