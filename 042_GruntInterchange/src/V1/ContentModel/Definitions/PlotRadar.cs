namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: plot radar.
/// </summary>
public sealed class PlotRadar : Plot
{
    public double? StartAngle { get; set; }

    public bool? TreatEmptyAsZero { get; set; }

    public bool? Inverted { get; set; }

    public bool? Normalize { get; set; }

    public RadarOutline? Outline { get; set; }

    public RadarMarkers? Markers { get; set; }
}
