/*
 * Returns a static-style plot definition with style applied, based on the given series direction
 * and pipeline data.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Services;

public interface IPlotDefinitionStyleAnalyzer
{
    IStaticStylePlotDefinition ApplyStyle(IStaticStylePlotDefinition plotDefinition, DimensionDirection seriesDirection , PipelineData data);
}
