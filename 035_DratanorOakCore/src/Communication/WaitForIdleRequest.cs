/*
 * Defines a communication request with no fields, with a nested composite serializer that sets
 * SkipConstructor and registers no members.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Communication;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Communication
{
    public class WaitForIdleRequest : ICommunicationRequest
    {
        public WaitForIdleRequest()
        {
        }

        public sealed class Serializer : CompositeSerializer<WaitForIdleRequest>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
            }
        }
    }
}
