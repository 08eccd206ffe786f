/*
 * Fetches external data for an SQL import definition; the cancellation token is required.
 */
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.SqlDatabase;

namespace Dratanor.Oak.Core.DataImport;

public interface ISqlDataFetcher
{
    Task<ExternalData> FetchAsync(ISqlImportDefinition importDefinition, CancellationToken cancellationToken);
}
