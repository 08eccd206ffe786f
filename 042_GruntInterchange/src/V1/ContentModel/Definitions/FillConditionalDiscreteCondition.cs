namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: fill conditional discrete condition.
/// </summary>
public sealed class FillConditionalDiscreteCondition
{
    public Criteria? Criteria { get; set; }

    public RuleColor? Color { get; set; }
}
