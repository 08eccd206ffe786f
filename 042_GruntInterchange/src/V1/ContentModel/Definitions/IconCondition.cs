namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: icon condition.
/// </summary>
public sealed class IconCondition
{
    public Criteria? Criteria { get; set; }

    public IconReference? Icon { get; set; }

    public RuleColor? Color { get; set; }
}
