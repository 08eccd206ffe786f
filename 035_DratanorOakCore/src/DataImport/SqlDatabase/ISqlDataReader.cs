/*
 * Reads an SqlDataReader into an import result, optionally with headers as first row.
 */
using Microsoft.Data.SqlClient;
using Dratanor.Data;

namespace Dratanor.Oak.Core.DataImport.SqlDatabase;

public interface ISqlDataReader
{
    SqlDataImportResult Read(SqlDataReader reader, bool includeHeadersAsFirstRow);
}
