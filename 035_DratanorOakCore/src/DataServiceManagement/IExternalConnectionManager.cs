/*
 * Exposes externally connected items as observables, grouped by connection or by page, with their
 * states, and cancels work.
 */
using System;
using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    public interface IExternalConnectionManager
    {
        IObservable<FunctionalList<IExternallyConnectedGroup>> GroupedByConnection { get; }
        IObservable<FunctionalList<IExternallyConnectedGroup>> GroupedByPage { get; }
        IObservable<FunctionalList<IExternallyConnectedItem>> Items { get; }
        IObservable<FunctionalList<DataConnectionState>> States { get; }

        void Cancel();
    }
}
