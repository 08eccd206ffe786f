/*
 * Records the outcome of one data-connection check for a data service key: one of five states,
 * plus fetched external data, a cancel callback or an exception, depending on the state. The
 * constructor is private, so instances come only from the static factories. Each factory fills
 * just the fields that fit its state and leaves the rest at default.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    public sealed record DataConnectionStateResult : IDataConnectionStateResult
    {
        /// <summary>
        /// Set only by FromIsFetching; it is null for every other state.
        /// </summary>
        private readonly Action _cancel;

        private DataConnectionStateResult(DataServiceKey dataServiceKey,
                                          DataConnectionState dataConnectionState,
                                          ExternalData            externalData,
                                          Action             cancel,
                                          Exception e)
{
        this.DataServiceKey     = dataServiceKey;
        this.DataConnectionState = dataConnectionState;
            this.ExternalData       = externalData;
            this._cancel             = cancel;
            this.Exception           = e;
        }


        public DataServiceKey      DataServiceKey      { get; }
        public DataConnectionState DataConnectionState { get; }
        public ExternalData        ExternalData        { get; }
        /// <summary>
        /// The null-conditional invoke makes Cancel a no-op on any result that has no callback,
        /// rather than throwing.
        /// </summary>
        public void                Cancel()            => _cancel?.Invoke();
        public Exception           Exception           { get; }
        public IEnumerable<Exception> Exceptions
        {
            // Yields no items when Exception is null, otherwise exactly one; only FromFaulted sets
            // it.
            get { if (Exception != null) {yield return Exception;}}
        }
        public static DataConnectionStateResult FromIsFetching(DataServiceKey dataServiceKey, Action cancel)
            => new(dataServiceKey, DataConnectionState.IsFetching, default, cancel, default);

        public static DataConnectionStateResult FromUpToDate(DataServiceKey dataServiceKey, ExternalData externalData)
            => new(dataServiceKey, DataConnectionState.UpToDate, externalData, default, default);

        public static DataConnectionStateResult FromNewDataAvailable(DataServiceKey dataServiceKey, ExternalData externalData)
            => new(dataServiceKey, DataConnectionState.NewDataAvailable, externalData, default, default);

        /// <summary>
        /// ex is stored as given, so a null ex gives a Faulted result whose Exceptions sequence is
        /// empty.
        /// </summary>
        public static DataConnectionStateResult FromFaulted(DataServiceKey dataServiceKey, Exception ex)
            => new(dataServiceKey, DataConnectionState.Faulted, default, default, ex);

        public static DataConnectionStateResult FromCancelled(DataServiceKey dataServiceKey)
            => new(dataServiceKey, DataConnectionState.Cancelled, default, default, default);
    }
}
