namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Selects rule reference.
/// </summary>
public sealed class RuleReferenceTarget : RuleTarget
{
    public int RuleIndex { get; set; }

    public string? AppliesTo { get; set; }
}
