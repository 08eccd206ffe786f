namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: plot radial.
/// </summary>
public sealed class PlotRadial : Plot
{
    public double? InnerRadius { get; set; }

    public int? RotationSeriesIndex { get; set; }

    public string? RotationPosition { get; set; }

    public string? RotationAnchor { get; set; }

    public string? DonutLabel { get; set; }
}
