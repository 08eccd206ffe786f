/*
 * Creates a data service asynchronously from an SQL import definition.
 */
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.SqlDatabase;

namespace Dratanor.Oak.Core.DataConnections;

public interface ISqlDataServiceFactory
{
    Task<IDataService> CreateAsync(ISqlImportDefinition importDefinition);
}
