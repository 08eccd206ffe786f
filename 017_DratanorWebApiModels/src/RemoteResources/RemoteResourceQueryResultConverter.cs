/*
 * Converts a query result: an object whose expected property is a "resources" array of identifier,
 * friendly name and resource type rows. Read is strict about the outer shape, since the first
 * property must be "resources" and must hold an array. Within each row the three properties may
 * come in any order, and unknown ones are skipped. Write emits the same shape, with the resource
 * type as its integer value, so its output reads back through Read.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.RemoteResources;

namespace Dratanor.WebApi.Models.RemoteResources;

/// <summary>
/// Specialized converter for handling serialization and deserialization of remote resource query.
/// </summary>
public sealed class RemoteResourceQueryResultConverter : JsonConverter<RemoteResourceQueryResult>
{
    /// <summary>
    /// Returns with the reader one token past the array's ']', which for the shape Write produces
    /// is the outer object's closing brace.
    /// </summary>
    public override RemoteResourceQueryResult Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }
        
        // "resources"
        reader.Read();

        // Any other first property, such as an extra field placed before "resources", fails here.
        if (reader.TokenType != JsonTokenType.PropertyName || reader.GetString() != "resources")
        {
            throw new JsonException();
        }
        
        // [...
        reader.Read();

        if (reader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }
        
        // Rows are collected here and turned into an immutable array only once the closing ']' is
        // seen.
        ImmutableArray<(string Identifier, string FriendlyName, RemoteResourceType Type)>.Builder resultValues = ImmutableArray.CreateBuilder<(string, string, RemoteResourceType)>();
        
        // Move to the next token, wether which may be a single character, string, number or an object value.
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndArray)
            {
                // Move beyond the EndArray token.
                reader.Read();
                return new RemoteResourceQueryResult(resultValues.ToImmutable());
            }
            
            if (reader.TokenType != JsonTokenType.StartObject)
            {
                throw new JsonException();
            }
            
            // Reset for every element so that values from one row never carry into the next.
            string? identifier = null;
            string? friendlyName = null;
            RemoteResourceType? resourceType = null;
            
            while (reader.Read())
            {
                // End the current row when we read the EndObject token.
                if (reader.TokenType == JsonTokenType.EndObject)
                {
                    // A row must carry resourceType, otherwise .Value on the null throws
                    // InvalidOperationException.
                    resultValues.Add((identifier!, friendlyName!, resourceType!.Value));
                    
                    break;
                }
            
                // At the start of reading of this loop, we expect a propertyname - that is: the property to set on the RemoteResourceResult.
                if (reader.TokenType != JsonTokenType.PropertyName)
                {
                    throw new JsonException();
                }

                string? propertyName = reader.GetString();
                // Steps from the property name onto its value.
                reader.Read();
                
                switch (propertyName)
                {
                    case "identifier":
                        identifier = reader.GetString()!;
                        break;
                    case "friendlyName":
                        friendlyName = reader.GetString()!;
                        break;
                    case "resourceType":
                        resourceType = (RemoteResourceType)reader.GetInt32();
                        break;
                    default:
                        // Unknown row properties are passed over whole, nested values included.
                        reader.Skip();
                        break;
                }
            }
        }

        // Reached when the input ends inside the array or inside one of its row objects.
        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, RemoteResourceQueryResult value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        // Each element becomes a flat object whose keys match the names the row loop in Read looks
        // for.
        writer.WriteCollection("resources", value.Resources, static (w, elm, _) =>
        {
            w.WriteStartObject();
            w.WriteString("identifier", elm.Identifier);
            w.WriteString("friendlyName", elm.FriendlyName);
            w.WriteNumber("resourceType", (int)elm.Type);
            w.WriteEndObject();
        }, options);
        
        writer.WriteEndObject();
    }
}
