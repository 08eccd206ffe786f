using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Dratanor.Data;
using Dratanor.Data.Primitives.SqlDatabase;

namespace Dratanor.Oak.Core.DataImport.SqlDatabase;

/// <summary>
/// Opens a connection with the definition's connection string, runs its query and reads the
/// result. The connection is closed again before the data is returned.
/// </summary>
public sealed class SqlImporter : ISqlImporter
{
    private readonly ISqlDataReader _sqlDataReader;

    public SqlImporter(ISqlDataReader sqlDataReader)
    {
        _sqlDataReader = sqlDataReader;
    }

    public async Task<SqlDataImportResult> Import(ISqlImportDefinition importDefinition)
    {
        await using var connection = new SqlConnection(importDefinition.ConnectionString);
        await connection.OpenAsync();

        await using var command = new SqlCommand(importDefinition.Query, connection);
        await using var reader = await command.ExecuteReaderAsync();

        return _sqlDataReader.Read(reader, importDefinition.IncludeHeadersAsFirstRow);
    }
}
