/*
 * Defines a service push that carries no data, with a nested composite serializer that sets
 * SkipConstructor and registers no members.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Communication;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Communication
{
    public class IdleNotification : Dratanor.Communication.Service.IServicePush
    {
        public IdleNotification()
        {
        }

        public sealed class Serializer : CompositeSerializer<IdleNotification>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;
            }
        }
    }
}
