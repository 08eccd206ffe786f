namespace Dratanor.Oak.Core.Behavior.Commands
{
    using Dratanor.Data.Infrastructure;
    using Dratanor.Data.DataServices;
    using Dratanor.Library.Asynchronous;
    using Dratanor.Oak.Core.DocumentManagers;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes;


    public sealed class CreateTableFromExcelAddressCommandHandler : ICommandHandler<CreateTableFromExcelAddressCommand>
    {
        /// <summary>
        /// Runs the asynchronous Excel fetch to completion on the calling thread, so Execute blocks
        /// until the initial data is available.
        /// </summary>
        private ExternalData FetchInitialData(
            CreateTableFromExcelAddressCommand command,
            Dratanor.Data.Primitives.Excel.IExcelImportDefinition definition)
        {
            ExcelDataImporter importer = command.UiManager.Session.ManagerHub.DataImporterManager.ExcelDataImporter;

            ExternalData importTask = Async.RunSync<ExternalData>(
                () => importer.Fetch(definition));

            return importTask;
        }

        public void Execute(CreateTableFromExcelAddressCommand command)
        {
            var excelAddress = command.ExcelAddress;

            var tableObject = TableObject.Create(
                PageObjectKey.CreateUnique());

            var importDefinition = Data.Primitives.Excel.ExcelImportDefinition.Create(excelAddress);

            // The data is fetched once up front in both branches, so the new table has content
            // before it is placed.
            var initialData = this.FetchInitialData(
                command,
                importDefinition);

            IDataService service = null;

            // Embed copies the fetched data into the document; any other state keeps a live
            // Excel-backed service.
            if (command.EmbedState == DataServiceEmbedState.Embed)
            {
                var embeddedData = initialData.ToEmbeddedData();

                service = new EmbeddedDataService(DataServiceKey.CreateUnique(),
                    embed: embeddedData);
            }
            else
            {
                // The linked branch wraps the fetched data so that local overrides can sit on top
                // of the external values.
                var compositeData = new CompositeData(
                    new ExternalOverridableData(initialData));

                service = new ExcelDataService(DataServiceKey.CreateUnique(),
                        definition: importDefinition, data: compositeData);
            }

            // The table must point at the service key before styling, since styling reads the data
            // through the service.
            tableObject = tableObject.WithDataSourceKey(service.Key);

            tableObject = command.TableObjectStyle.ApplyStyle(tableObject,
                service.Data as Data.Infrastructure.IReadableData);

            // Run just before placing, so the placed object and its children carry fresh keys.
            tableObject = DeepUnique.PageObject(tableObject);

            var addCommand = new PlacePageObjectCommand(
                uiManager: command.UiManager,
                pageObject: tableObject,
                dataService: service
            );

            // Placement goes through the stateful container, so the table and its data service are
            // added together as one command.
            command.UiManager.StatefulCommandHandlerContainer.Bake(addCommand).Execute();
        }
    }
}
