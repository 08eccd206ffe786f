namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A named tag and the targets it selects.
/// </summary>
public sealed class TagDefinition
{
    public string? Key { get; set; }

    public string? Name { get; set; }

    public IReadOnlyList<RuleTarget>? Include { get; set; }

    public IReadOnlyList<RuleTarget>? Exclude { get; set; }
}
