/*
 * Defines an empty request for a snapshot and the response that carries it. Each has a nested
 * composite serializer, and the response's serializer registers its single Snapshot member under
 * index 0.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Communication;
using Dratanor.Oak.Core.Testing;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Communication
{
    public class GetSnapshotRequest : ICommunicationRequest
    {
        public GetSnapshotRequest()
        {
        }

        public sealed class Serializer : CompositeSerializer<GetSnapshotRequest>
        {
            protected override void Configure()
            {
                // With no members registered, the request carries nothing beyond its type.
                this.SkipConstructor = true;
            }
        }
    }

    public class GetSnapshotResponse : ICommunicationResponse
    {
        public GetSnapshotResponse(Snapshot snapshot)
        {
            this.Snapshot = snapshot;
        }

        public Snapshot Snapshot { get; }

        public sealed class Serializer : CompositeSerializer<GetSnapshotResponse>
        {
            protected override void Configure()
            {
                this.SkipConstructor = true;

                // Snapshot is the only registered member, so it makes up the whole payload of the
                // response.
                this.RegisterMember<Snapshot>(0, nameof(Snapshot));
            }
        }
    }
}
