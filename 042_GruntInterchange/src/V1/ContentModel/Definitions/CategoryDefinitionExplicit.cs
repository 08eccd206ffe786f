namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: category definition explicit.
/// </summary>
public sealed class CategoryDefinitionExplicit : CategoryDefinition
{
    public IReadOnlyList<CategoryItem>? Items { get; set; }
}
