using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;

namespace Dratanor.WebApi.Models.FeatureFlags;

/// <summary>
/// A flag is {"featureFlagId", "enabled"}.
/// </summary>
public sealed class FeatureFlagStateConverter : JsonConverter<FeatureFlagState>
{
    public override FeatureFlagState Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var (featureFlagId, enabled) = reader.ReadTuple<string, bool>(("featureFlagId", "enabled"), options);
        return new FeatureFlagState(featureFlagId!, enabled);
    }

    public override void Write(Utf8JsonWriter writer, FeatureFlagState value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString("featureFlagId", value.FeatureFlagId);
        writer.WriteBoolean("enabled", value.Enabled);
        writer.WriteEndObject();
    }
}
