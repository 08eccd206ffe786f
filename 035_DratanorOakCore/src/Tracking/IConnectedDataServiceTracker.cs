/*
 * Tracker contract exposing the data state, any error message, a fetching flag and pending new
 * data, with events when the state, error or fetching status changes. WithCheckedOutData yields
 * the data service that the handlers install in the project.
 */
using System;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Data.Errors;

namespace Dratanor.Oak.Core.Tracking
{
    public interface IConnectedDataServiceTracker : IDataServiceTracker
    {
        DataState DataState { get; }

        IDataErrorMessage ErrorMessage { get; }

        bool HasErrorMessage { get; }

        bool IsFetching { get; }

        ExternalData NewData { get; }

        IEvent<IConnectedDataServiceTracker, EventArgs> DataStateChanged { get; }

        IEvent<IConnectedDataServiceTracker, EventArgs> ErrorMessageChanged { get; }

        IEvent<IConnectedDataServiceTracker, EventArgs> FetchingStateChanged { get; }

        IDataService WithCheckedOutData();
    }
}
