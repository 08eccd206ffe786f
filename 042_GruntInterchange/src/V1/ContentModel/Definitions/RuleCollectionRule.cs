namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A group of rules applied together.
/// </summary>
public sealed class RuleCollectionRule : Rule
{
    public IReadOnlyList<Rule>? Rules { get; set; }
}
