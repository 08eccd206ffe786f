/*
 * Reads and writes data series as JSON objects holding a name and an array of scalar values.
 * Reading walks the token stream by hand, with GetValue turning each array element into a plain
 * CLR value. Writing goes by reflection over the series type's public properties.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dratanor.Data.Api.V1;

public sealed class ApiDataSeriesConverter : JsonConverter<ApiDataSeries>
{
    /// <summary>
    /// Only scalar tokens are accepted: every number becomes a double, and nested objects or arrays
    /// throw, so values such as [1, "a", true, null] become { 1.0, "a", true, null }.
    /// </summary>
    public static object? GetValue(ref Utf8JsonReader reader, JsonSerializerOptions options) =>
        reader.TokenType switch
        {
            JsonTokenType.String  => reader.GetString(),
            JsonTokenType.Number  => reader.GetDouble(),
            JsonTokenType.True    => true,
            JsonTokenType.False   => false,
            JsonTokenType.Null    => null,
            _                     => throw new InvalidOperationException($"Unsupported JsonTokenType {reader.TokenType}")
        };

    /// <summary>
    /// Property names are matched in camelCase or PascalCase only, and any other member is skipped.
    /// If a property appears twice, the later value wins. A missing name or values member stays
    /// null in the result.
    /// </summary>
    public override ApiDataSeries? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
            throw new JsonException();
        string? name = null;
        object[]? values = default;
        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
                return new ApiDataSeries(name, values);
            if (reader.TokenType != JsonTokenType.PropertyName)
                throw new JsonException();
            string? propertyName = reader.GetString();
            // Moves from the property name to its value token, which the cases below read or skip.
            reader.Read();
            switch (propertyName)
            {
                case "name":
                case "Name":
                    // A non-string, non-null name token makes GetString throw.
                    name = reader.GetString();
                    break;
                case "values":
                case "Values":
                    if (reader.TokenType != JsonTokenType.StartArray)
                        throw new JsonException();
                    var l = new List<object?>();
                    while (reader.Read())
                    {
                        if (reader.TokenType == JsonTokenType.EndArray)
                            break;
                        var item = GetValue(ref reader, options);
                        l.Add(item);
                    }

                    values = l.ToArray();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        // Reached only when the input runs out before the object's closing brace.
        throw new JsonException();
    }

    /// <summary>
    /// Writes each public instance property as an object member, serializing the property values
    /// with these options, so this converter is never asked to write ApiDataSeries again.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, ApiDataSeries value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        foreach (var p in typeof(ApiDataSeries).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (p.GetIndexParameters().Length != 0)
                continue;
            writer.WritePropertyName(options.PropertyNamingPolicy?.ConvertName(p.Name) ?? p.Name);
            JsonSerializer.Serialize(writer, p.GetValue(value), options);
        }
        writer.WriteEndObject();
    }
}
