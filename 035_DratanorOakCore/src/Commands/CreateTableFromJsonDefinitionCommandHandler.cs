/*
 * Creates a table from a JSON import definition and places it on the active page. Execute runs the
 * importer's asynchronous ImportObject through Async.RunTaskInBackground and uses the page object
 * and data service it returns directly. It then wraps the data service in a Maybe, empty when the
 * importer returned none, and passes both to a PlacePageObjectCommand run through the context.
 */
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Json;
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DataImport;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Carries only the import definition that is passed unchanged to the importer.
/// </summary>
public record CreateTableFromJsonDefinitionCommand(IJsonImportDefinition Definition);

[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.EditData)]
[TrackMetric("B8B8618E-92A9-4D07-99BB-77B3DCB39F19")]
[HasActivePage]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<CreateTableFromJsonDefinitionCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class CreateTableFromJsonDefinitionCommandHandler : ICommandHandler<CreateTableFromJsonDefinitionCommand, ICommandContext>
{
    private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
    private readonly IJsonImporter _jsonImporter;
    private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator;
    private readonly IRuntimeConfiguration _runtimeConfiguration;
    private readonly IUniqueCloner<IPageObject> _uniqueCloner;

    public CreateTableFromJsonDefinitionCommandHandler(IUniqueCloner<IPageObject> uniqueCloner, IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator, IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator, IRuntimeConfiguration runtimeConfiguration, IJsonImporter jsonImporter)
    {
        _uniqueCloner = uniqueCloner;
        _pageObjectKeyGenerator = pageObjectKeyGenerator;
        _dataServiceKeyGenerator = dataServiceKeyGenerator;
        _runtimeConfiguration = runtimeConfiguration;
        _jsonImporter = jsonImporter;
    }

    public void Execute(CreateTableFromJsonDefinitionCommand command, ICommandContext ctx)
    {
        // CancellationToken.None is passed, so this import cannot be cancelled from here.
        var (pageObject, dataService) = Async.RunTaskInBackground(() => _jsonImporter.ImportObject(command.Definition, CancellationToken.None));

        // A null data service becomes an empty Maybe, so the page object is still placed without a
        // service attached.
        var service = dataService is null ? Maybe<IDataService>.Empty : new Maybe<IDataService>(dataService);

        ctx.Execute(new PlacePageObjectCommand(pageObject, service));
    }
}
