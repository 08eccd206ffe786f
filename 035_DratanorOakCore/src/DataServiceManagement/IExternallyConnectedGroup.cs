/*
 * Group of externally connected items under one key, with a nullable data timestamp and
 * observables for the group's exceptions, its state and a list of states.
 */
using System;
using Dratanor.Commons;
using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.DataServiceManagement;

public interface IExternallyConnectedGroup
{
    DateTime? DataTimeStamp { get; }
    IObservable<FunctionalList<Exception>> Exceptions { get; }
    FunctionalList<IExternallyConnectedItem> Items { get; }
    IExternallyConnectedGroupKey Key { get; }

    IObservable<DataConnectionState> State { get; }
    IObservable<FunctionalList<DataConnectionState>> States { get; }
}
