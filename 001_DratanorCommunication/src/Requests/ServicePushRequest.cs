/*
 * Wraps a notification pushed through the server. The server has no special case for it, so it is
 * broadcast to every connected client. Each ServiceClient raises NotificationReceived and replies
 * with a DefaultResponse.
 */
using Dratanor.Communication.Service;
using Dratanor.Serialization.Composites;
using System;

namespace Dratanor.Communication.Requests
{
    public class ServicePushRequest : ICommunicationRequest
    {
        public ServicePushRequest(IServicePush servicePush)
        {
            ServicePush = servicePush ?? throw new ArgumentNullException(nameof(servicePush));
        }

        public IServicePush ServicePush { get; }

        public sealed class Serializer : CompositeSerializer<ServicePushRequest>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember<IServicePush>(0, nameof(ServicePush));
            }
        }
    }
}
