/*
 * Maps JSON objects to IStylePreference values and back, using the "type" string to pick one of
 * five preference kinds. Read collects each property it knows into a nullable local, in any order,
 * and skips the rest. It builds the preference when the closing brace arrives, so only the fields
 * the chosen kind needs must be present. Write switches on the runtime type and writes "type",
 * "name" and the fields of that kind. Nested color schemes go through the options, while color
 * lists are written field by field.
 */
using Dratanor.WebApi.Models.Converters;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.StylePreferences;

/// <summary>
/// Specialized converter for handling serialization and deserialization of style preferences.
/// One of them is of dynamic length. This is very un-ideal, but requires a specialized converter until .NET 7.
/// https://learn.microsoft.com/en-us/dotnet/standard/serialization/system-text-json/converters-how-to?pivots=dotnet-7-0#support-polymorphic-deserialization
/// </summary>
public sealed class StylePreferenceConverter : JsonConverter<IStylePreference>
{
    /// <summary>
    /// Expects the reader on the opening brace and returns with it on the matching closing brace.
    /// </summary>
    public override IStylePreference Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        string? type = null;
        string? name = null;
        double? doubleValue = null;
        bool? boolValue = null;
        byte? red = null;
        byte? green = null;
        byte? blue = null;
        byte? alpha = null;
        // Starting from Empty rather than a default ImmutableArray means a preference without
        // "colors" or "schemes" still gets an array that can be enumerated.
        ImmutableArray<(byte Red, byte Green, byte Blue, byte Alpha)> colors = ImmutableArray<(byte Red, byte Green, byte Blue, byte Alpha)>.Empty;
        Guid? defaultSchemeKey = null;
        ImmutableArray<IColorScheme> schemes = ImmutableArray<IColorScheme>.Empty;
        
        // Loop breaks if the JSON is malformed...
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // Name is passed through even when null, and the scheme key may stay null. The
                // double, bool and color kinds need their value fields, because .Value on a
                // missing one throws InvalidOperationException. An unrecognised or missing type
                // gives UnknownStylePreference.
                return type switch
                {
                    "colorscheme-preference" => new ColorSchemeStylePreference(name, schemes, defaultSchemeKey),
                    "colorcollection-preference" => new ColorCollectionStylePreference(name, colors),
                    "double-preference" => new DoubleStylePreference(name, doubleValue!.Value),
                    "bool-preference" => new BoolStylePreference(name, boolValue!.Value),
                    "color-preference" => new ColorStylePreference(name, red!.Value, green!.Value, blue!.Value, alpha!.Value),
                    _ => new UnknownStylePreference()
                };
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }
            
            string? propertyName = reader.GetString();
            // Moves onto the property's value.
            reader.Read();
            
            switch (propertyName)
            {
                case "type":
                    type = reader.GetString();
                    break;
                case "name":
                    name = reader.GetString();
                    break;
                case "value":
                    // "value" is shared by the double and bool kinds, so the token type decides
                    // which local receives it. A string or null here makes GetBoolean throw
                    // InvalidOperationException.
                    if (reader.TokenType == JsonTokenType.Number)
                    {
                        doubleValue = reader.GetDouble();
                    }
                    else
                    {
                        boolValue = reader.GetBoolean();
                    }
                    break;
                case "red":
                    // GetByte accepts only whole numbers from 0 to 255; for example 256 or 1.5
                    // throws FormatException. The same holds for the other three channels.
                    red = reader.GetByte();
                    break;
                case "green":
                    green = reader.GetByte();
                    break;
                case "blue":
                    blue = reader.GetByte();
                    break;
                case "alpha":
                    alpha = reader.GetByte();
                    break;
                case "defaultSchemeKey":
                    // The "D" format is the hyphenated 32-digit form, and a key in any other
                    // layout, such as one wrapped in braces, throws FormatException.
                    defaultSchemeKey = Guid.ParseExact(reader.GetString()!, "D");
                    break;
                case "schemes":
                    // Each scheme is deserialized through the options, so the IColorScheme
                    // handling registered there decides how a scheme is read.
                    schemes = reader.ReadImmutableArray<IColorScheme>(options);
                    break;
                case "colors":
                    // Each element is read as a tuple whose components take the values of the red,
                    // green, blue and alpha keys in that order. These are the same four keys that
                    // Write emits.
                    colors = reader.ReadImmutableArray<(byte, byte, byte, byte)>(static (ref Utf8JsonReader r, JsonSerializerOptions o) => r.ReadTuple<byte, byte, byte, byte>(("red", "green", "blue", "alpha"), o), options);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        // Reached only if the input ends before the closing brace.
        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, IStylePreference value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        // Read recognises a written preference again only if its Type is one of the literals in
        // Read's type switch.
        switch (value)
        {
            case ColorSchemeStylePreference sp:
                writer.WriteString("type", sp.Type);
                writer.WriteString("name", sp.Name);
                
                // The key is left out when null, which matches Read leaving defaultSchemeKey null
                // when it is absent. Guid.ToString() produces the "D" format that Read parses.
                if (sp.DefaultSchemeKey is not null)
                {
                    writer.WriteString("defaultSchemeKey", sp.DefaultSchemeKey.Value.ToString());
                }

                writer.WriteCollection("schemes", sp.Schemes, options);
                break;
            
            case ColorCollectionStylePreference sp:
                writer.WriteString("type", sp.Type);
                writer.WriteString("name", sp.Name);
                
                writer.WriteCollection("colors", sp.Colors, static (w, elm, o) =>
                {
                    w.WriteStartObject();
                    w.WriteNumber("red", elm.Red);
                    w.WriteNumber("green", elm.Green);
                    w.WriteNumber("blue", elm.Blue);
                    w.WriteNumber("alpha", elm.Alpha);
                    w.WriteEndObject();
                }, options);
                break;
            
            case DoubleStylePreference sp:
                writer.WriteString("type", sp.Type);
                writer.WriteString("name", sp.Name);
                writer.WriteNumber("value", sp.Value);
                break;
            
            case BoolStylePreference sp:
                writer.WriteString("type", sp.Type);
                writer.WriteString("name", sp.Name);
                writer.WriteBoolean("value", sp.Value);
                break;
            
            case ColorStylePreference sp:
                writer.WriteString("type", sp.Type);
                writer.WriteString("name", sp.Name);
                writer.WriteNumber("red", sp.Red);
                writer.WriteNumber("green", sp.Green);
                writer.WriteNumber("blue", sp.Blue);
                writer.WriteNumber("alpha", sp.Alpha);
                break;

            default:
                // UnknownStylePreference, which Read returns for unrecognised types, also ends up
                // here, so such a value cannot be written back.
                throw new NotSupportedException($"Unknown style preference {value.Type} - no converter type specified.");
        }
        
        writer.WriteEndObject();
    }
}
