/*
 * Settings for a continuous color fill between a minimum and a maximum, with optional gradient
 * stops. All values are nullable and unchecked.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A rule that applies fill conditional continuous formatting.
/// </summary>
public sealed class FillConditionalContinuousRule : Rule
{
    public RuleColor? StartColor { get; set; }

    public RuleColor? EndColor { get; set; }

    public string? ColorScheme { get; set; }

    /// <summary>
    /// GradientStops is a read-only list; its order and count are not checked here.
    /// </summary>
    public IReadOnlyList<GradientStop>? GradientStops { get; set; }

    public string? MinimumValueMode { get; set; }

    public double? MinimumValue { get; set; }

    public string? MaximumValueMode { get; set; }

    public double? MaximumValue { get; set; }

    public string? Direction { get; set; }

    public string? BlendingMode { get; set; }

    public IconValueSource? ValueSource { get; set; }
}
