/*
 * Turns JSON objects into IRemoteResource values and back, picking the concrete type by the
 * "schema" property. Read gathers each known property into a local in whatever order they appear
 * and skips unknown ones. It builds the result only when the object's closing brace arrives, so
 * "schema" may come last. Write hands VectorImage and MediaContent to the serializer as their own
 * types. It writes any other resource as an object carrying only the unknown schema, which Read
 * turns back into UnknownRemoteResource through its default arm.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.RemoteResources.V1;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.RemoteResources;

namespace Dratanor.WebApi.Models.RemoteResources;

/// <summary>
/// Specialized converter for handling serialization and deserialization of remote resources.
/// Due to the limited support of abstract/interface converters, we've gotta write it all manually for now.
/// https://learn.microsoft.com/en-us/dotnet/standard/serialization/system-text-json/converters-how-to?pivots=dotnet-7-0#support-polymorphic-deserialization
/// </summary>
public sealed class RemoteResourceConverter : JsonConverter<IRemoteResource>
{
    /// <summary>
    /// The reader must sit on the object's opening brace, and the method returns with it on the
    /// matching closing brace, where the serializer expects a converter to stop.
    /// </summary>
    public override IRemoteResource Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }
        
        RemoteResourceType? resourceType = null;
        MediaType? mediaType = null;
        byte[]? mediaContent = null;
        double? height = null;
        double? width = null;
        // Filled element by element from the "units" array; it stays empty if that property is
        // absent.
        var units = ImmutableArray.CreateBuilder<VectorUnit>();
        string? schema = null;
        
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // A vector image needs resourceType, height and width, and media content needs
                // resourceType and mediaType, because .Value on a missing one throws
                // InvalidOperationException. Any other or absent schema gives
                // UnknownRemoteResource.
                return schema switch
                {
                    "urn:schemas-grunt:remoteresources.vectorimage.v1" => new VectorImage(resourceType!.Value, height!.Value, width!.Value, units.ToImmutable()),
                    "urn:schemas-grunt:remoteresources.mediacontent.v1" => new MediaContent(resourceType!.Value, mediaType!.Value, mediaContent),
                    _ => new UnknownRemoteResource()
                };
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }
            
            string? propertyName = reader.GetString();
            // Steps from the property name onto its value, so every case below starts on the value
            // token.
            reader.Read();
            
            switch (propertyName)
            {
                case "schema":
                    schema = reader.GetString();
                    break;
                case "resourceType":
                    // The enum arrives as its integer value and is cast directly.
                    resourceType = (RemoteResourceType)reader.GetInt32();
                    break;
                case "height":
                    height = reader.GetDouble();
                    break;
                case "width":
                    width = reader.GetDouble();
                    break;
                case "mediaType":
                    mediaType = (MediaType)reader.GetInt32();
                    break;
                case "mediaBytes":
                    mediaContent = reader.GetBytesFromBase64();
                    break;
                case "units":
                    // The reader starts on the array's '['. Each Read moves to the next element's
                    // first token, and Deserialize leaves the reader on that element's last token,
                    // so the loop walks the elements until ']'.
                    while (reader.Read())
                    {
                        // No more vector units, end loop.
                        if (reader.TokenType == JsonTokenType.EndArray)
                        {
                            break;
                        }

                        units.Add(JsonSerializer.Deserialize<VectorUnit>(ref reader, options)!);
                    }

                    break;
                default:
                    // Skip passes over the whole value, nested objects and arrays included, so an
                    // unknown property leaves the loop on the next property name.
                    reader.Skip();
                    break;
            }
        }

        // Reached only when the input runs out before the object's closing brace.
        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, IRemoteResource value, JsonSerializerOptions options)
    {
        switch (value)
        {
            case VectorImage vi:
                // Serializing as the concrete type rather than IRemoteResource keeps this
                // converter from being chosen again for the same value.
                JsonSerializer.Serialize(writer, vi, options);
                break;
            case MediaContent mc:
                JsonSerializer.Serialize(writer, mc, options);
                break;
            default:
                writer.WriteStartObject();
                writer.WriteString("schema", "urn:schemas-grunt:remoteresources.unknown");
                writer.WriteEndObject();
                break;
        }
    }
}
