/*
 * Connected data service result that also exposes its RandomDataService with the concrete type.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

public interface IRandomDataServiceResult : IConnectedDataServiceResult, IDataServiceResult
{
    RandomDataService RandomDataService { get; }
}
