namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects tag.
/// </summary>
public sealed class TagTarget : RuleTarget
{
    public string? Tag { get; set; }
}
