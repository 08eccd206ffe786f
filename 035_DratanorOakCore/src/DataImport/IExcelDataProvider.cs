/*
 * Same two Excel fetch operations as IExcelDataFetcher, but every call must pass a cancellation
 * token; the structure form returns data and map together.
 */
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Oak.Core.DataImport;

public interface IExcelDataProvider
{
    Task<ExternalData> FetchAsync(IExcelImportDefinition importDefinition, CancellationToken cancellationToken);

    Task<(ExternalData data, StructureProperties propertiesMap)> FetchWithStructureAsync(IExcelImportDefinition importDefinition, CancellationToken cancellationToken);
}
