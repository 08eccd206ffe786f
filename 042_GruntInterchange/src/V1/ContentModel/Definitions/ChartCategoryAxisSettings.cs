namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: chart category axis settings.
/// </summary>
public sealed class ChartCategoryAxisSettings
{
    public bool? ShowAxis { get; set; }

    public bool? ShowLabels { get; set; }

    public string? TickmarkPosition { get; set; }

    public string? Placement { get; set; }

    public RuleColor? LabelColor { get; set; }

    public RuleColor? LineColor { get; set; }
}
