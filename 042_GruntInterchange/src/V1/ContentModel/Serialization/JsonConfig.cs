using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Grunt.Interchange.V1.ContentModel.Serialization;

/// <summary>
/// The JSON settings of interchange documents: camel-case names, enums as camel-case strings,
/// absent values left out, and a "type" property naming the kind of each polymorphic object.
/// </summary>
public static class JsonConfig
{
    public static JsonSerializerOptions CanvasOptions { get; } = CreateCanvasOptions();

    /// <summary>
    /// The contract of a whole canvas under <see cref="CanvasOptions"/>.
    /// </summary>
    public static JsonTypeInfo<Canvas> CanvasTypeInfo { get; } = (JsonTypeInfo<Canvas>)CanvasOptions.GetTypeInfo(typeof(Canvas));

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
