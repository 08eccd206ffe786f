using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters;

/// <summary>
/// The grant is {"email", "name", "key"}, where key is "grantKey/fingerprint".
/// </summary>
public sealed class PersistentGrantResultConverter : JsonConverter<PersistentGrantResult>
{
    public override PersistentGrantResult Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var (email, name, key) = reader.ReadTuple<string, string, string>(("email", "name", "key"), options);
        var keyParts = key!.Split('/');
        return new PersistentGrantResult(email!, keyParts[1], keyParts[0], name!);
    }

    public override void Write(Utf8JsonWriter writer, PersistentGrantResult value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString("email", value.EmailAddress);
        writer.WriteString("name", value.Name);
        writer.WriteString("key", value.Key + "/" + value.Fingerprint);
        writer.WriteEndObject();
    }
}
