/*
 * Carries the inputs for creating a chart from an Excel range: the range address, the plot type, a
 * default color key, whether the fetched data is embedded, and the UI and document services the
 * handler uses. Its properties are read-only after construction.
 * CreateChartFromExcelAddressCommandHandler reads these values once to fetch the data, build the
 * data service and place the chart.
 */
using System;
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public sealed class CreateChartFromExcelAddressCommand
    {
        /// <summary>
        /// A null reference argument throws ArgumentNullException, while plotType and embedState
        /// are stored as given without any check.
        /// </summary>
        public CreateChartFromExcelAddressCommand(IColorKey defaultColorKey, PlotType plotType, IPlotDefinitionFactory plotDefinitionFactory, IUIManager uiManager, DocumentUtilityHub documentUtilities, IExcelAddress excelAddress, DataServiceEmbedState embedState)
        {
            DefaultColorKey = defaultColorKey ?? throw new ArgumentNullException(nameof(defaultColorKey));
            PlotType = plotType;
            PlotDefinitionFactory = plotDefinitionFactory ?? throw new ArgumentNullException(nameof(plotDefinitionFactory));
            UiManager = uiManager ?? throw new ArgumentNullException(nameof(uiManager));
            DocumentUtilities = documentUtilities ?? throw new ArgumentNullException(nameof(documentUtilities));
            ExcelAddress = excelAddress ?? throw new ArgumentNullException(nameof(excelAddress));
            EmbedState = embedState;
        }

        public IColorKey DefaultColorKey { get; }
        public DocumentUtilityHub DocumentUtilities { get; }
        public DataServiceEmbedState EmbedState { get; }
        public IExcelAddress ExcelAddress { get; }
        public IUniqueCloner<IPageObject> PageObjectUniqueCloner { get; }
        public IPlotDefinitionFactory PlotDefinitionFactory { get; }
        public PlotType PlotType { get; }
        public IUIManager UiManager { get; }
    }
}
