/*
 * Wraps the AggregateResponse a ServiceClient gets for a broadcast request, so callers can count,
 * enumerate or pick out the replies of the clients that answered.
 */
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Communication.Responses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Communication.Service
{
    public class ServiceRequestResponse : IEnumerable<ICommunicationResponse>
    {
        #region - Fields -

        private readonly AggregateResponse _response;
        #endregion

        #region - Constructors -

        public ServiceRequestResponse(AggregateResponse response)
        {
            _response = response ?? throw new ArgumentNullException(nameof(response));
        }
        #endregion

        #region - Properties -

        public int Count => _response.Responses.Length;
        /// <summary>
        /// Always false, because ServiceClient.SendAsync throws on an ErrorResponse before it
        /// builds this wrapper.
        /// </summary>
        public bool IsError => false;
        #endregion

        #region - Methods -

        public T Expect<T>()
            where T : class, ICommunicationResponse
        {
            // Filters the replies by type. If ExclusiveOrDefault gives null, Expect throws instead
            // of returning null.
            T expected = _response.Responses.OfType<T>().ExclusiveOrDefault();
            if (expected == null) { throw new InvalidOperationException($"The response was not a single {typeof(T)}"); }

            return expected;
        }
        #endregion

        #region - IEnumerable -

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region - IEnumerable<> -

        public IEnumerator<ICommunicationResponse> GetEnumerator()
        {
            // Yields the flattened replies in the order the server collected them.
            foreach (ICommunicationResponse response in _response.Responses) { yield return response; }
        }
        #endregion
    }
}
