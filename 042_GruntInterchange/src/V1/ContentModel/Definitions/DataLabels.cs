namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: data labels.
/// </summary>
public sealed class DataLabels
{
    public string? SegmentLabels { get; set; }

    public string? TotalLabels { get; set; }

    public string? InsideLabelContent { get; set; }

    public string? OutsideLabelContent { get; set; }
}
