/*
 * Plain data service result for a StaticDataService; it is not a connected result.
 */
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

public interface IStaticDataServiceResult : IDataServiceResult
{
    StaticDataService StaticDataService { get; }
}
