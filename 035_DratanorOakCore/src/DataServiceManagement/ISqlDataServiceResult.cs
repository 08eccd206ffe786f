/*
 * Connected data service result that also exposes its SqlDataService with the concrete type.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

public interface ISqlDataServiceResult : IConnectedDataServiceResult, IDataServiceResult
{
    SqlDataService SqlDataService { get; }
}
