/*
 * An empty failure reply that CommunicationServer sends when its handler throws. The internal
 * constructor keeps other assemblies from creating one. ServiceClient turns it into an
 * InvalidOperationException.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Communication.Responses
{
    public class ErrorResponse : ICommunicationResponse
    {
        #region - Constructors -

        internal ErrorResponse() { }
        #endregion

        #region - Nested types -

        public sealed class Serializer : CompositeSerializer<ErrorResponse>
        {
            #region - CompositeSerializer<> -

            protected override void Configure() { }
            #endregion
        }
        #endregion
    }
}
