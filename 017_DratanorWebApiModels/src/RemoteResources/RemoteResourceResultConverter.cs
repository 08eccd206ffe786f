/*
 * Converts a result object holding an identifier, a friendly name and a nested remote resource.
 * Read accepts the three properties in any order, skips unknown ones and leaves absent ones as
 * null. It hands the nested "resource" value back to the serializer, so whatever IRemoteResource
 * handling the options hold, such as RemoteResourceConverter, decodes it. Write emits all three
 * properties every time.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.RemoteResources;

namespace Dratanor.WebApi.Models.RemoteResources;

/// <summary>
/// Specialized converter for handling serialization and deserialization of remote resource content result.
/// </summary>
public sealed class RemoteResourceResultConverter : JsonConverter<RemoteResourceResult>
{
    public override RemoteResourceResult Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }
        
        string? identifier = null;
        string? friendlyName = null;
        IRemoteResource? content = null;
        
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // Built only at the closing brace, so any property that never appeared reaches the
                // constructor as null.
                return new RemoteResourceResult(identifier, friendlyName, content);
            }
            
            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }

            // Move pointer to value.
            string? propertyName = reader.GetString();
            reader.Read();
            
            switch (propertyName)
            {
                case "identifier":
                    identifier = reader.GetString();
                    break;
                case "friendlyName":
                    friendlyName = reader.GetString();
                    break;
                case "resource":
                    // Deserialize consumes the whole nested value and leaves the reader on its
                    // last token, so the next Read lands on the following property name.
                    content = JsonSerializer.Deserialize<IRemoteResource>(ref reader, options);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        // Reached only if the input ends before the closing brace.
        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, RemoteResourceResult value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        
        writer.WriteString("identifier", value.Identifier);
        writer.WriteString("friendlyName", value.FriendlyName);
        writer.WriteSerialize("resource", value.RemoteResource, options); // Note, must use WriteSerialize here as the value IS an IRemoteResource

        writer.WriteEndObject();
    }
}
