/*
 * Builds SQL-backed data services. It fetches data for an import definition, wraps the result in
 * overridable and composite data layers, and gives each service the next key from the generator.
 */
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.SqlDatabase;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataImport;

namespace Dratanor.Oak.Core.DataConnections;

public class SqlDataServiceFactory : ISqlDataServiceFactory
{
    private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
    private readonly ISqlDataFetcher _sqlDataFetcher;

    public SqlDataServiceFactory(
        IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator,
        ISqlDataFetcher sqlDataFetcher
    )
    {
        _dataServiceKeyGenerator = dataServiceKeyGenerator;
        _sqlDataFetcher = sqlDataFetcher;
    }

    public async Task<IDataService> CreateAsync(ISqlImportDefinition importDefinition)
    {
        // The fetch runs with CancellationToken.None, so it can't be cancelled through this
        // method, and any fetch exception reaches the caller of CreateAsync.
        var data = new CompositeData(
            new ExternalOverridableData(await _sqlDataFetcher.FetchAsync(importDefinition, CancellationToken.None))
        );

        // The key is taken only after the fetch completes, so a fetch that throws uses up no key.
        return SqlDataService.Create(_dataServiceKeyGenerator.GetNext(), importDefinition, data);
    }
}
