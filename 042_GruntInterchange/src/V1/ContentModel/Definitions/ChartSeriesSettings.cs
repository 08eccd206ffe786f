namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The settings of one series of a chart rule.
/// </summary>
public sealed class ChartSeriesSettings
{
    public string? Key { get; set; }

    public RuleColor? Color { get; set; }

    public bool? Visible { get; set; }
}
