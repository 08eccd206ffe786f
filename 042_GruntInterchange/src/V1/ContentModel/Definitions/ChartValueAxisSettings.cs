/*
 * Options for one value axis, all nullable and free of logic; a ChartRule holds a list of these in
 * ValueAxes.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: chart value axis settings.
/// </summary>
public sealed class ChartValueAxisSettings
{
    public bool? ShowAxis { get; set; }

    public bool? ShowGridlines { get; set; }

    public bool? ShowLabels { get; set; }

    public string? TickmarkPosition { get; set; }

    public string? Position { get; set; }

    /// <summary>
    /// MinValue and MaxValue pair with the string modes next to them; this class stores all of them
    /// without relating them.
    /// </summary>
    public double? MinValue { get; set; }

    public string? MinValueMode { get; set; }

    public double? MaxValue { get; set; }

    public string? MaxValueMode { get; set; }

    public RuleColor? LabelColor { get; set; }

    public RuleColor? LineColor { get; set; }

    public double? LineThickness { get; set; }

    public double? Interval { get; set; }

    public ChartAxisBreak? AxisBreak { get; set; }
}
