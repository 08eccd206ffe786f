using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Grunt.Interchange.V1.ContentModel.Serialization;

/// <summary>
/// The JSON settings of interchange documents: camel-case names, enums as camel-case strings,
/// absent values left out, and a "type" property naming the kind of each polymorphic object.
/// </summary>
public static class JsonConfig
{
    public static JsonSerializerOptions CanvasOptions { get; } = CreateCanvasOptions();

    private static JsonSerializerOptions CreateCanvasOptions()
    {
        var options = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver(),
        };
        options.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase));
        options.MakeReadOnly();
        return options;
    }
}
