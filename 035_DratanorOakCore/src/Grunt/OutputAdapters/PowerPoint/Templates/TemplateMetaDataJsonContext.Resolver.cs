using System;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace Grunt.OutputAdapters.PowerPoint.Templates;

/// <summary>
/// The members the JSON source generator would add to this context. The project builds without
/// that generator, so the type information comes from the reflection-based resolver.
/// </summary>
internal sealed partial class TemplateMetaDataJsonContext
{
    private static readonly JsonSerializerOptions s_reflectionOptions =
        new() { TypeInfoResolver = new DefaultJsonTypeInfoResolver() };

    public TemplateMetaDataJsonContext(JsonSerializerOptions options) : base(options)
    {
    }

    public static TemplateMetaDataJsonContext Default { get; } = new(new JsonSerializerOptions());

    public JsonTypeInfo<LocalFolderGrxTemplatePointerResolver.JsonMetaData> JsonMetaData =>
        (JsonTypeInfo<LocalFolderGrxTemplatePointerResolver.JsonMetaData>)s_reflectionOptions.GetTypeInfo(typeof(LocalFolderGrxTemplatePointerResolver.JsonMetaData));

    protected override JsonSerializerOptions GeneratedSerializerOptions => s_reflectionOptions;

    public override JsonTypeInfo GetTypeInfo(Type type) => s_reflectionOptions.GetTypeInfo(type);
}
