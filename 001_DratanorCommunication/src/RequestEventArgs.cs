/*
 * Lets RequestReceived handlers answer a broadcast request. Each handler reads Request and may add
 * responses. ServiceClient then collects GetResponses into one AggregateResponse, which drops
 * nulls and flattens nested aggregates.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Communication
{
    public class RequestEventArgs : EventArgs
    {
        #region - Fields -

        private readonly List<ICommunicationResponse> _responses = new List<ICommunicationResponse>();
        #endregion

        #region - Constructors -

        public RequestEventArgs(ICommunicationRequest request)
        {
            Request = request;
        }
        #endregion

        #region - Properties -

        public ICommunicationRequest Request { get; }
        #endregion

        #region - Methods -

        public void AddResponse(ICommunicationResponse response)
        {
            _responses.Add(response);
        }

        /// <summary>
        /// Returns the live list, so responses added later also appear in it.
        /// </summary>
        public IEnumerable<ICommunicationResponse> GetResponses()
        {
            return _responses;
        }
        #endregion
    }
}
