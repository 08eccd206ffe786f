/*
 * An obsolete communication response with no members of its own; its nested serializer registers
 * no fields and only sets SkipConstructor.
 */
using System;
using Dratanor.Communication;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Communication.ComPackages
{
    [Obsolete]
    public class DefaultServiceResponse : ICommunicationResponse
    {
        public sealed class Serializer : CompositeSerializer<DefaultServiceResponse>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
            }
        }
    }
}
