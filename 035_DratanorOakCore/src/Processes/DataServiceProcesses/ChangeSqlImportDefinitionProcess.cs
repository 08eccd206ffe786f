/*
 * Replaces the import definition of a SQL data service: Resolve passes the definition kept from
 * construction to WithDefinition and returns the resulting service, so one instance applies the
 * same definition to every input.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.SqlDatabase;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class ChangeSqlImportDefinitionProcess : IProcess<SqlDataService, SqlDataService>
{
    private readonly ISqlImportDefinition _importDefinition;

    public ChangeSqlImportDefinitionProcess(ISqlImportDefinition importDefinition)
    {
        _importDefinition = importDefinition;
    }

    public SqlDataService Resolve(SqlDataService input)
    {
        return input.WithDefinition(_importDefinition);
    }
}
