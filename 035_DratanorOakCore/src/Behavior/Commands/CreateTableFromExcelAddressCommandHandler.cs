/*
 * Creates a table page object fed by an Excel range and places it. Execute builds an empty table
 * in the configured default culture, makes an import definition from the command's Excel address
 * and fetches the first data for it. That data becomes either an embedded data service or an Excel
 * data service that keeps the definition. The table is then linked to the service, styled from the
 * service's data, passed through DeepUnique.PageObject, and placed along with the service.
 */
namespace Dratanor.Oak.Core.Behavior.Commands
{
    using Dratanor.Data.Infrastructure;
    using Dratanor.Data.DataServices;
    using Dratanor.Data.Localization;
    using Dratanor.Foundation;
    using Dratanor.Oak.Core.Commands;
    using Dratanor.Oak.Core.Configuration;
    using Dratanor.Library.Asynchronous;
    using Dratanor.Oak.Core.DocumentManagers;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes;


    public sealed class CreateTableFromExcelAddressCommandHandler : ICommandHandler<CreateTableFromExcelAddressCommand>
    {
        /// <summary>
        /// Supplies the default culture for each new table's localization info.
        /// </summary>
        private readonly IRuntimeConfiguration _runtimeConfiguration;

        public CreateTableFromExcelAddressCommandHandler(IRuntimeConfiguration runtimeConfiguration)
        {
            _runtimeConfiguration = runtimeConfiguration;
        }

        /// <summary>
        /// Runs the importer's FetchAsync for the definition through Async.RunTaskInBackground and
        /// returns the resulting external data; the importer comes from the command's UI manager
        /// session.
        /// </summary>
        private ExternalData FetchInitialData(
            CreateTableFromExcelAddressCommand command,
            Dratanor.Data.Primitives.Excel.IExcelImportDefinition definition)
        {
            IExcelDataImporter importer = command.UiManager.Session.ManagerHub.DataImporterManager.ExcelDataImporter;

            ExternalData importTask = Async.RunTaskInBackground(
                () => importer.FetchAsync(definition));

            return importTask;
        }

        public void Execute(CreateTableFromExcelAddressCommand command)
        {
            var excelAddress = command.ExcelAddress;

            var tableObject = TableObject.Create(
                PageObjectKey.CreateUnique(), LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture));

            var importDefinition = Dratanor.Data.Primitives.Excel.ExcelImportDefinition.Create(excelAddress);

            var initialData = this.FetchInitialData(
                command,
                importDefinition);

            IDataService service = null;

            // Any state other than Embed, Keep included, takes the else branch.
            if (command.EmbedState == DataServiceEmbedState.Embed)
            {
                var embeddedData = initialData.ToEmbeddedData();

                service = EmbeddedDataService.Create(DataServiceKey.CreateUnique(),
                    embeddedData);
            }
            else
            {
                // The fetched data is wrapped as overridable external data inside a composite, and
                // the Excel service also keeps the import definition.
                var compositeData = new CompositeData(
                    new ExternalOverridableData(initialData));

                service = ExcelDataService.Create(DataServiceKey.CreateUnique(),
                        definition: importDefinition, data: compositeData);
            }

            tableObject = tableObject.WithDataSourceKey(service.Key);

            // The style gets the service data cast with as, so it receives null when that data is
            // not IReadableData.
            tableObject = command.TableObjectStyle.ApplyStyle(tableObject,
                service.Data as IReadableData);

            tableObject = DeepUnique.PageObject(tableObject);

            var addCommand = new PlacePageObjectCommand(
                pageObject: tableObject,
                dataService: new Maybe<IDataService>(service)
            );

            command.UiManager.StatefulCommandHandlerContainer.Bake(addCommand).Execute();
        }
    }
}
