using Dratanor.Data.DataServices;
using Dratanor.Events;

namespace Dratanor.Oak.Core.Tracking
{
    /// <summary>
    /// Follows the current version of one data service and tells when it is replaced.
    /// </summary>
    public interface IDataServiceTracker
    {
        IDataService DataService { get; }

        IEvent<IDataServiceTracker, System.EventArgs> DataServiceChanged { get; }
    }
}
