/*
 * Carries every option for a chart rule as nullable data with public setters and no behavior.
 * Nested settings such as CategoryAxis, ValueAxes, Series and Annotations are separate definition
 * objects held by reference.
 */
namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// A chart drawn in the cells a rule targets.
/// </summary>
public sealed class ChartRule : Rule
{
    public string? PlotType { get; set; }

    public string? Direction { get; set; }

    public RuleColor? BorderColor { get; set; }

    public double? BorderThickness { get; set; }

    public double? Height { get; set; }

    public string? HeightMode { get; set; }

    public IconMargin? Margin { get; set; }

    public double? Gap { get; set; }

    public string? InsideLabelPlacement { get; set; }

    public string? TotalLabelPlacement { get; set; }

    public double? LineThickness { get; set; }

    public string? MarkerKind { get; set; }

    public double? MarkerSize { get; set; }

    public bool? UseSmoothLines { get; set; }

    public double? DonutHoleSize { get; set; }

    public string? WaterfallDirection { get; set; }

    public double? Width { get; set; }

    public string? WidthMode { get; set; }

    public string? ColorScheme { get; set; }

    public string? ColorSchemeId { get; set; }

    public RuleColor? FillColor { get; set; }

    public ChartCategoryAxisSettings? CategoryAxis { get; set; }

    /// <summary>
    /// A list, so one chart can carry several value axes; the list can be null or empty.
    /// </summary>
    public IReadOnlyList<ChartValueAxisSettings>? ValueAxes { get; set; }

    public SeriesDefinition? Series { get; set; }

    /// <summary>
    /// ThousandSeparator through ZeroDisplay describe number formatting as raw values, and none of
    /// them are parsed or checked here.
    /// </summary>
    public string? ThousandSeparator { get; set; }

    public string? DecimalSymbol { get; set; }

    public int? DecimalCount { get; set; }

    public int? Magnitude { get; set; }

    public string? Prefix { get; set; }

    public string? Postfix { get; set; }

    public string? NegativeDisplay { get; set; }

    public string? ZeroDisplay { get; set; }

    /// <summary>
    /// Typed as the ChartAnnotation base, so the list can hold derived kinds such as
    /// CalloutChartAnnotation.
    /// </summary>
    public IReadOnlyList<ChartAnnotation>? Annotations { get; set; }
}
