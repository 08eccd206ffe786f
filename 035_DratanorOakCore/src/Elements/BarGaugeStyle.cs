using Dratanor.Oak.Core.Chart;

using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Elements;
/// <summary>
/// Represents the visual style configuration for a bar gauge element.
/// </summary>
/// <category>Elements/Other</category>
public class BarGaugeStyle(
    double fraction,
    Color backgroundColor,
    Color barColor,
    Color borderColor,
    double border,
    double cornerRadius,
    IBarGaugeLabelPlacement barGaugeLabelPlacement
) {
    /// <summary>
    /// Gets the background color of the bar gauge.
    /// </summary>
    public Color BackgroundColor => backgroundColor;
    /// <summary>
    /// Gets the color of the gauge bar itself.
    /// </summary>
    public Color BarColor => barColor;
    /// <summary>
    /// Gets the placement strategy for labels on the bar gauge.
    /// </summary>
    public IBarGaugeLabelPlacement BarGaugeLabelPlacement => barGaugeLabelPlacement;
    /// <summary>
    /// Gets the color of the outer border.
    /// </summary>
    public Color BorderColor => borderColor;
    /// <summary>
    /// Gets the border thickness of the gauge.
    /// </summary>
    public double Border => border;
    /// <summary>
    /// Gets the corner radius of the bar gauge rectangle.
    /// </summary>
    /// <units>Normalized</units>
    public double CornerRadius => cornerRadius;
    /// <summary>
    /// Gets the fill percentage of the gauge bar.
    /// </summary>
    /// <units>Normalized</units>
    public double Fraction => fraction;
}
