using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Lays the series along the shorter side of the data: one series a row while the data has no
/// more rows than columns, one series a column when it has more rows (a long list of values
/// reads as few series over many categories).
/// </summary>
public sealed class DataDependentChartAnalyzer : IChartStructureDirectionAnalyzer
{
    public DimensionDirection Analyze(IPlotDefinition plotDefinition, PipelineData data)
    {
        return data.Rows.Length > data.Columns.Length ? DimensionDirection.Column : DimensionDirection.Row;
    }
}
