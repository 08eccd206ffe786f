/*
 * Turns a ChartObjectResult into a ChartStructure for the given PlotType in one synchronous call.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Services;

public interface IChartObjectConverterFactory
{
    ChartStructure Convert(ChartObjectResult chartObjectResult, PlotType plotType);
}
