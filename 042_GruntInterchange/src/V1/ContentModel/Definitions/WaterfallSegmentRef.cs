namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: waterfall segment ref.
/// </summary>
public sealed class WaterfallSegmentRef
{
    public int CategoryIndex { get; set; }

    public int SeriesIndex { get; set; }
}
