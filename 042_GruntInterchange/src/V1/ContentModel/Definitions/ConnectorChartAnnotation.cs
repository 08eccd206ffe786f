namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// Part of the interchange content model: connector chart annotation.
/// </summary>
public sealed class ConnectorChartAnnotation : ChartAnnotation
{
}
