/*
 * Creates a page-object template for a chart of the given PlotType, colored through a color scheme
 * pointer and fed by a data service; pageObjectData defaults to null and the legend to
 * OnPageRight.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Services;

public interface IChartObjectTemplateFactory
{
    ITemplate<IPageObject> Create(
        PlotType plotType,
        IColorSchemePointer defaultColorKey,
        IDataService dataService,
        EmbeddedOverridableData? pageObjectData = null,
        ChartLegendPosition legendPosition = ChartLegendPosition.OnPageRight
    );
}
