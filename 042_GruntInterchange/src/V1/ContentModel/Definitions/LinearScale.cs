namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: linear scale.
/// </summary>
public sealed class LinearScale
{
    public AxisExtent? Minimum { get; set; }

    public AxisExtent? Maximum { get; set; }

    public TickInterval? MajorTick { get; set; }

    public IReadOnlyList<AxisBreak>? Breaks { get; set; }
}
