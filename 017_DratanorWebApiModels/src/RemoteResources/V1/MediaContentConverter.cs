using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.RemoteResources.Primitives;

namespace Dratanor.WebApi.Models.RemoteResources.V1;

/// <summary>
/// Writes the shape RemoteResourceConverter reads: schema, resourceType, mediaType and the bytes in
/// base64 as "mediaBytes".
/// </summary>
public sealed class MediaContentConverter : JsonConverter<MediaContent>
{
    public override MediaContent Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => (MediaContent)new RemoteResourceConverter().Read(ref reader, typeof(IRemoteResource), options);

    public override void Write(Utf8JsonWriter writer, MediaContent value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString("schema", value.Schema);
        writer.WriteNumber("resourceType", (int)value.ResourceType);
        writer.WriteNumber("mediaType", (int)value.Type);
        writer.WriteBase64String("mediaBytes", value.Bytes);
        writer.WriteEndObject();
    }
}
