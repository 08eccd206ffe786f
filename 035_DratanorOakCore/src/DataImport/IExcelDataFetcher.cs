/*
 * Fetches external data for an Excel import definition, optionally with a StructureProperties map;
 * the token defaults to none, unlike IExcelDataProvider where it is required.
 */
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Oak.Core.DataImport;

public interface IExcelDataFetcher
{
    Task<ExternalData> FetchAsync(IExcelImportDefinition importDefinition, CancellationToken cancellationToken = default);

    Task<(ExternalData data, StructureProperties propertiesMap)> FetchWithStructureAsync(IExcelImportDefinition importDefinition, CancellationToken cancellationToken = default);
}
