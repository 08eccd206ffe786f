/*
 * Maps a bool to a pair of configurable JSON strings, "true" and "false" unless the constructor is
 * given others.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.Converters;

public sealed class StringBoolConverter: JsonConverter<bool>
{
    public StringBoolConverter(string trueValue = "true", string falseValue = "false")
    {
        TrueValue = trueValue;
        FalseValue = falseValue;
    }

    public string FalseValue { get; }
    public string TrueValue { get; }

    /// <summary>
    /// Only an exact, case-sensitive match with TrueValue reads as true. FalseValue, any other
    /// string and a JSON null all read as false.
    /// </summary>
    public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        reader.GetString() switch
        {
            string value when value == TrueValue => true,
            _ => false,
        };

    public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value ? TrueValue : FalseValue);
}
