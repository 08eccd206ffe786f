/*
 * Replaces the data behind a data-driven page object with a fresh SQL import. ReplaceConnectAsync
 * finds the page object's current result, bakes its present data from structure, runs the import,
 * and builds a key map between the old and new data. The imported rows are then wrapped in a newly
 * keyed SQL data service. Nothing is applied here: the caller gets the new service together with
 * the original one and the map.
 */
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.SqlDatabase;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DataImport.SqlDatabase;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Data;

public sealed class SqlConnector(
    IResultInspector resultInspector,
    IDataTransformationService dataTransformationService,
    IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator,
    ISqlImporter sqlImporter
) : ISqlConnector
{
    private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator =
        dataServiceKeyGenerator;

    private readonly IDataTransformationService _dataTransformationService =
        dataTransformationService;

    private readonly IResultInspector _resultInspector = resultInspector;
    private readonly ISqlImporter _sqlImporter = sqlImporter;

    public async Task<SqlConnectionResult?> ReplaceConnectAsync(
        PageObjectKey pageObjectKey,
        SqlImportDefinition definition
    )
    {
        var pageResult = _resultInspector.FindPageObjectResult<IDataDrivenPageObjectResult>(
            pageObjectKey
        );
        // No result for this key means there is no data-driven page object to reconnect, and null
        // tells the caller so.
        if (pageResult == null)
        {
            return null;
        }

        var current = pageResult.DataService;
        var oldData = _dataTransformationService.BakeFromStructure(pageObjectKey);

        // Without baked old data no key map can be built, so the import is never run.
        if (oldData is null)
        {
            return null;
        }

        var sqlData = await _sqlImporter.Import(definition);
        var result = new ReplaceSqlConnectionResult(definition, sqlData.Data);

        // Maps data keys of the baked old data onto the imported rows.
        var dataKeyMap = DataConnectionModule.CreateDataKeyMap(oldData, result.NewData);

        return new SqlConnectionResult(
            CreateNewSqlDataService(definition, result.NewData),
            current,
            dataKeyMap
        );
    }

    private SqlDataService CreateNewSqlDataService(
        ISqlImportDefinition importDefinition,
        RawData<ContentCell> data
    )
    {
        // The imported rows are stored densely and stamped with the current UTC time.
        var externalData = new ExternalData(data.ToDenseDataStorage(), DateTime.UtcNow);
        // A fresh key is drawn from the generator on each call.
        var key = _dataServiceKeyGenerator.GetNext();
        var compositeData = new CompositeData(new ExternalOverridableData(externalData));

        return SqlDataService.Create(key, importDefinition, compositeData);
    }
}
