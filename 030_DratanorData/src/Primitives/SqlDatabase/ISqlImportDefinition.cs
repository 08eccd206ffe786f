/*
 * Holds a database connection, given both as a string and as a name, together with a query and a
 * flag for whether headers become the first row. Each of the four settings has a With method that
 * returns an ISqlImportDefinition.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.Primitives.SqlDatabase;

public interface ISqlImportDefinition : IDataEquatable<ISqlImportDefinition> {
  string ConnectionString { get; }
  string ConnectionName { get; }

  string Query { get; }
  bool IncludeHeadersAsFirstRow { get; }

  ISqlImportDefinition WithConnectionString(string connectionString);
  ISqlImportDefinition WithConnectionName(string connectionName);

  ISqlImportDefinition WithQuery(string query);
  ISqlImportDefinition WithIncludeHeadersAsFirstRow(bool includeHeadersAsFirstRow);
}
