using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;

namespace Dratanor.WebApi.Models.RemoteResources.V1;

/// <summary>
/// Writes the shape RemoteResourceConverter reads: schema, resourceType, height, width and units.
/// </summary>
public sealed class VectorImageConverter : JsonConverter<VectorImage>
{
    public override VectorImage Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => (VectorImage)new RemoteResourceConverter().Read(ref reader, typeof(IRemoteResource), options);

    public override void Write(Utf8JsonWriter writer, VectorImage value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString("schema", value.Schema);
        writer.WriteNumber("resourceType", (int)value.ResourceType);
        writer.WriteNumber("height", value.Height);
        writer.WriteNumber("width", value.Width);
        writer.WriteCollection("units", value.Units, options);
        writer.WriteEndObject();
    }
}
