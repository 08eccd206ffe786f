namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: waterfall connector.
/// </summary>
public sealed class WaterfallConnector
{
    public int LeftCategoryIndex { get; set; }

    public int? LeftSeriesIndex { get; set; }

    public WaterfallConnectorTarget LeftTarget { get; set; }

    public int RightCategoryIndex { get; set; }

    public int? RightSeriesIndex { get; set; }

    public WaterfallConnectorTarget RightTarget { get; set; }
}
