/*
 * Bundles the replies of several handlers or clients into one response, kept as a flat array with
 * no nulls and no nested aggregates.
 */
using Dratanor.Serialization.Composites;
using System.Collections.Generic;
using System.Text;

namespace Dratanor.Communication.Responses
{
    public class AggregateResponse : ICommunicationResponse
    {
        #region - Fields -

        private readonly ICommunicationResponse[] _responses;

        #endregion

        #region - Constructors -

        public AggregateResponse(ICommunicationResponse[] responses)
        {
            var list = new List<ICommunicationResponse>();
            foreach (ICommunicationResponse response in responses)
            {
                if (response == null) { continue; }
                // Nested aggregates are opened only one level deep. That flattens fully because
                // any aggregate built by this constructor is already flat: [A, null, Aggregate[B,
                // C]] becomes [A, B, C].
                if (response is AggregateResponse aggregate) { list.AddRange(aggregate.Responses); }
                else { list.Add(response); }
            }
            _responses = list.ToArray();
        }

        #endregion

        #region - Properties -

        /// <summary>
        /// Returns a new empty instance on every access.
        /// </summary>
        public static AggregateResponse Empty => new AggregateResponse(new ICommunicationResponse[0]);

        public ICommunicationResponse[] Responses => _responses;

        #endregion

        #region - Methods -

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("AggregateResponse[");
            sb.Append(string.Join(", ", _responses));
            sb.Append("]");
            return sb.ToString();
        }
        #endregion

        #region - Nested types -

        public sealed class Serializer : CompositeSerializer<AggregateResponse>
        {
            #region - CompositeSerializer<> -

            protected override void Configure()
            {
                SkipConstructor = true;

                // Registers the backing field rather than Responses, because that property has no
                // setter.
                RegisterMember<ICommunicationResponse[]>(0, nameof(_responses));
            }
            #endregion
        }
        #endregion
    }
}
