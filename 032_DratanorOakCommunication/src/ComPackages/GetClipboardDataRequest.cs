/*
 * A request for clipboard data that carries no fields; its nested serializer registers none and
 * only sets SkipConstructor.
 */
using Dratanor.Communication;
using Dratanor.Oak.Communication.DataContracts;
using Dratanor.Serialization.Composites;


namespace Dratanor.Oak.Communication.ComPackages
{
    public class GetClipboardDataRequest : ICommunicationRequest
    {
        public sealed class Serializer : CompositeSerializer<GetClipboardDataRequest>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
            }
        }
    }
}
