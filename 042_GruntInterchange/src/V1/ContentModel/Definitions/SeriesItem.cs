namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: series item.
/// </summary>
public sealed class SeriesItem
{
    public string? Key { get; set; }

    public int RecordIndex { get; set; }

    public bool? Visible { get; set; }

    public SeriesColor? Color { get; set; }

    public string? Name { get; set; }

    public SeriesType? SeriesType { get; set; }

    public string? PlotType { get; set; }

    public string? GroupKey { get; set; }

    public string? AxisKey { get; set; }

    public bool? Exploded { get; set; }

    public string? LabelContent { get; set; }

    public bool? LabelsVisible { get; set; }
}
