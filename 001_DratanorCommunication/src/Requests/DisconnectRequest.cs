/*
 * Tells a ServiceServer that the client listening at ReturnAddress is leaving. ServiceClient sends
 * it from StopAsync, and the server removes that address from its callback table.
 */
using Dratanor.Serialization.Composites;
using System;

namespace Dratanor.Communication.Requests
{
    public class DisconnectRequest : ICommunicationRequest
    {
        public DisconnectRequest(string returnAddress)
        {
            ReturnAddress = returnAddress ?? throw new ArgumentNullException(nameof(returnAddress));
        }

        public string ReturnAddress { get; }

        public sealed class Serializer : CompositeSerializer<DisconnectRequest>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<string>(0, nameof(ReturnAddress));
            }
        }
    }
}
