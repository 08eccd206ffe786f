/*
 * Runs an SQL import from its definition asynchronously; it takes no cancellation token.
 */
using Dratanor.Data.Primitives.SqlDatabase;
using System.Threading.Tasks;
using Dratanor.Data;

namespace Dratanor.Oak.Core.DataImport.SqlDatabase;

public interface ISqlImporter
{
    Task<SqlDataImportResult> Import(ISqlImportDefinition importDefinition);
}
