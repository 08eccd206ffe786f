/*
 * Streams data service keys as fetch signals.
 */
using System;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataConnections;

public interface IDataServicesFetchSignal
{
    IObservable<DataServiceKey> Signal();
}
