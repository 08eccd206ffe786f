/*
 * Builds example chart data for a PlotType, either as embedded overridable data or wrapped in an
 * IDataService.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Services;

public interface IChartExampleDataFactory
{
    EmbeddedOverridableData CreateData(PlotType plotType);
    IDataService CreateDataService(PlotType plotType);
}
