using System;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.FeatureFlags;
using Dratanor.WebApi.Models.StylePreferences;

namespace Dratanor.WebApi.Models.Configurations;

/// <summary>
/// The result is {"featureFlagStates": [...], "stylePreferences": [...]}.
/// </summary>
public sealed class ConfigurationResultConverter : JsonConverter<ConfigurationResult>
{
    public override ConfigurationResult Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        var featureFlagStates = ImmutableArray<FeatureFlagState>.Empty;
        var stylePreferences = ImmutableArray<IStylePreference>.Empty;
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                return new ConfigurationResult(featureFlagStates, stylePreferences);
            }

            string? propertyName = reader.GetString();
            reader.Read();
            switch (propertyName)
            {
                case "featureFlagStates": featureFlagStates = reader.ReadImmutableArray<FeatureFlagState>(options); break;
                case "stylePreferences": stylePreferences = reader.ReadImmutableArray<IStylePreference>(options); break;
                default: reader.Skip(); break;
            }
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, ConfigurationResult value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteCollection("featureFlagStates", value.FeatureFlagStates, options);
        writer.WriteCollection("stylePreferences", value.StylePreferences, options);
        writer.WriteEndObject();
    }
}
