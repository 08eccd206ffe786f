/*
 * One externally connected item: its connection, an untyped key, its page, and observables for its
 * state and exceptions.
 */
using System;
using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DataServiceManagement;

public interface IExternallyConnectedItem
{
    IObservable<FunctionalList<Exception>> Exceptions { get; }

    IExternalConnection ExternalConnection { get; }
    object Key { get; }
    PageKey PageKey { get; }

    IObservable<DataConnectionState> State { get; }
}
