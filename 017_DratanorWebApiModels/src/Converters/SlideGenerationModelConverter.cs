using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Ai;

namespace Dratanor.WebApi.Models.Converters;

/// <summary>
/// A model is its raw name as a string; null reads as the empty name.
/// </summary>
public sealed class SlideGenerationModelConverter : JsonConverter<SlideGenerationModel>
{
    public override SlideGenerationModel Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => new(reader.GetString() ?? "");

    public override void Write(Utf8JsonWriter writer, SlideGenerationModel value, JsonSerializerOptions options)
        => writer.WriteStringValue(value.Raw);
}
