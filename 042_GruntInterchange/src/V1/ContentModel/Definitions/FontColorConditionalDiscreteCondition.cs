namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: font color conditional discrete condition.
/// </summary>
public sealed class FontColorConditionalDiscreteCondition
{
    public Criteria? Criteria { get; set; }

    public RuleColor? Color { get; set; }
}
