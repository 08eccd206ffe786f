namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: category definition auto.
/// </summary>
public sealed class CategoryDefinitionAuto : CategoryDefinition
{
}
