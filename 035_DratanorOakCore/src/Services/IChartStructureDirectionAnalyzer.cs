/*
 * Derives a DimensionDirection for a chart from its plot definition and pipeline data.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Services;

public interface IChartStructureDirectionAnalyzer
{
    DimensionDirection Analyze(IPlotDefinition plotDefinition,PipelineData data);
}
