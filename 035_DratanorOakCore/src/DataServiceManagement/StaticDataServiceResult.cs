/*
 * Wraps a static data service as a result; unlike the connected results it carries no pending data
 * task and nothing to cancel.
 */
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    public sealed class StaticDataServiceResult(StaticDataService staticDataService) : IStaticDataServiceResult
    {
        public IDataService DataService => StaticDataService;
        public StaticDataService StaticDataService { get; }= staticDataService;
    }
}
