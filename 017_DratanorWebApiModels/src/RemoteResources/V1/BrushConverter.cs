using Dratanor.WebApi.Models.Converters;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.RemoteResources.V1;

/// <summary>
/// Specialized converter for handling serialization and deserialization of brushes (FillPaths that only support one value, which is actually color.)
/// https://learn.microsoft.com/en-us/dotnet/standard/serialization/system-text-json/converters-how-to?pivots=dotnet-7-0#support-polymorphic-deserialization
/// </summary>
public sealed class BrushConverter : JsonConverter<IBrush>
{
    /// <summary>
    /// Fixed layout: "type" must be the first property. For "solidcolor", "color" must follow it
    /// and be the only other property.
    /// </summary>
    public override IBrush Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }
        
        // "type"
        reader.Read();
        
        // GetString throws InvalidOperationException if this token is not a string or property
        // name.
        if (reader.GetString() != "type")
        {
            throw new JsonException();
        }
        
        // type
        reader.Read();

        if (reader.GetString() == "solidcolor")
        {
            // "color"
            reader.Read();

            if (reader.TokenType != JsonTokenType.PropertyName || reader.GetString() != "color")
            {
                throw new JsonException();
            }
            
            // { ... }
            reader.Read();
            
            var color = JsonSerializer.Deserialize<Color>(ref reader, options)!;
                
            // move beyond the end object token.
            reader.Read();

            if (reader.TokenType != JsonTokenType.EndObject)
            {
                throw new JsonException();
            }

            return new SolidColorBrush(color);
        }

        // Any type other than "solidcolor" yields UnknownBrush. This matches Write, which writes
        // "unknown" for such brushes.
        // The rest of the object, whatever it holds, is passed over so the reader ends on its
        // closing brace.
        while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
        {
            reader.Read();
            reader.Skip();
        }
        return new UnknownBrush();
    }
    
    public override void Write(Utf8JsonWriter writer, IBrush value, JsonSerializerOptions options)
    {

        writer.WriteStartObject();
        
        switch (value)
        {
            case SolidColorBrush scb:
                writer.WriteString("type", "solidcolor");
                writer.WriteSerialize("color", scb.Color, options);
                break;
            default:
                writer.WriteString("type", "unknown");
                break;
        }
        
        writer.WriteEndObject();
    }
}
