using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Ai;

namespace Dratanor.WebApi.Models.Converters;

/// <summary>
/// The "v1" format carries the request's fields, with state and data as JSON values kept as text.
/// </summary>
public sealed class SlideGenerationRequestConverter : JsonConverter<ISlideGenerationRequest>
{
    public override ISlideGenerationRequest? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var root = JsonNode.Parse(ref reader)!;
        var format = root["format"]?.GetValue<string>();
        if (format != "v1")
        {
            throw new JsonException($"Unexpected format: {format}");
        }

        var emailAddress = root["emailAddress"]?.GetValue<string>();
        var fingerprint = root["fingerprint"]?.GetValue<string>();
        var version = root["version"]?.Deserialize<ReleaseVersion>(options);
        var model = root["model"]?.Deserialize<SlideGenerationModel>(options);
        var state = root["state"]?.ToJsonString();
        var data = root["data"]?.ToJsonString();
        if (emailAddress == null || fingerprint == null || version == null || model == null || state == null || data == null)
        {
            return null;
        }

        return new SlideGenerationRequest(emailAddress, fingerprint, version, model, state, data);
    }

    public override void Write(Utf8JsonWriter writer, ISlideGenerationRequest value, JsonSerializerOptions options)
    {
        if (value is not SlideGenerationRequest request)
        {
            throw new JsonException($"Unknown type of {nameof(ISlideGenerationRequest)}");
        }

        writer.WriteStartObject();
        writer.WriteString("format", "v1");
        writer.WriteString("emailAddress", request.EmailAddress);
        writer.WriteString("fingerprint", request.Fingerprint);
        writer.WriteSerialize("version", request.ReleaseVersion, options);
        writer.WriteSerialize("model", request.Model, options);
        writer.WritePropertyName("state");
        writer.WriteRawValue(request.State);
        writer.WritePropertyName("data");
        writer.WriteRawValue(request.Data);
        writer.WriteEndObject();
    }
}
