#nullable enable annotations

namespace Grunt.OutputAdapters.PowerPoint.Templates;

[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Grunt.OutputAdapters.PowerPoint.Templates.LocalFolderGrxTemplatePointerResolver.JsonMetaData))]
internal sealed partial class TemplateMetaDataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
{
}
