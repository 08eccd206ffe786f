/*
 * An empty acknowledgement. ServiceServer expects it as the answer to a ConnectionCheckRequest,
 * and ServiceClient returns it after handling checks and pushes.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Communication.Responses
{
    public class DefaultResponse : ICommunicationResponse
    {
        #region - Nested types -

        public sealed class Serializer : CompositeSerializer<DefaultResponse>
        {
            #region - CompositeSerializer<> -

            protected override void Configure() { }
            #endregion
        }
        #endregion
    }
}
