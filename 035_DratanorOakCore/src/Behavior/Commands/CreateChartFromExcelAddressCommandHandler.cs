/*
 * Turns a CreateChartFromExcelAddressCommand into a chart on the page. Execute builds an import
 * definition from the address and fetches the range once. It wraps the result in a new data
 * service, asks the template factory for a chart bound to that service, and clones the chart
 * through the unique cloner. It then hands the clone and the service together to a
 * PlacePageObjectCommand.
 */
using System;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Foundation;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public sealed class CreateChartFromExcelAddressCommandHandler : ICommandHandler<CreateChartFromExcelAddressCommand>
    {
        private readonly IChartObjectTemplateFactory _chartObjectTemplateFactory;
        private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;

        public CreateChartFromExcelAddressCommandHandler(IChartObjectTemplateFactory chartObjectTemplateFactory, IUniqueCloner<IPageObject> pageObjectUniqueCloner)
        {
            _chartObjectTemplateFactory = chartObjectTemplateFactory ?? throw new ArgumentNullException(nameof(chartObjectTemplateFactory));
            _pageObjectUniqueCloner = pageObjectUniqueCloner ?? throw new ArgumentNullException(nameof(pageObjectUniqueCloner));
        }

        /// <summary>
        /// Blocks the calling thread until the Excel importer from the document's importer manager
        /// has fetched the range, because Execute needs the data before it can build either kind of
        /// service.
        /// </summary>
        private ExternalData FetchInitialData(CreateChartFromExcelAddressCommand command, IExcelImportDefinition definition)
        {
            var importer = command.DocumentUtilities.DataImporterManager.ExcelDataImporter;

            return Async.RunSync(() => importer.Fetch(definition));
        }

        public void Execute(CreateChartFromExcelAddressCommand command)
        {
            var definition = ExcelImportDefinition.Create(command.ExcelAddress);
            var initialData = FetchInitialData(command, definition);

            IDataService service;
            // Embed converts the fetched data into embedded data. Any other embed state keeps the
            // import definition in an Excel data service, whose data wraps the fetched values in
            // overridable external data inside a composite. Both paths create a new unique service
            // key.
            if (command.EmbedState == DataServiceEmbedState.Embed)
            {
                var embeddedData = initialData.ToEmbeddedData();
                service = new EmbeddedDataService(DataServiceKey.CreateUnique(), embeddedData);
            }
            else
            {
                var compositeData = new CompositeData(new ExternalOverridableData(initialData));
                service = new ExcelDataService(DataServiceKey.CreateUnique(), definition, compositeData);
            }

            var pageObject = _chartObjectTemplateFactory
                .Create(command.PlotType, command.DefaultColorKey, service)
                .GetUniqueClone(_pageObjectUniqueCloner);

            // The service goes into the place command together with the chart as a present Maybe.
            // The command is run through the UI manager's stateful command handler container
            // rather than being executed directly.
            var placePageObjectCommand = new PlacePageObjectCommand(command.UiManager, pageObject, new Maybe<IDataService>(service));

            command.UiManager.StatefulCommandHandlerContainer.Bake(placePageObjectCommand).Execute();
        }
    }
}
