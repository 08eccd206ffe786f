/*
 * A stateless V1 text content type with an empty serializer, which TextContentV1Migrator turns
 * into empty text.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Data.MigrationTypes;

public sealed class EmptyRun : ITextContentV1
{
    public sealed class Serializer : CompositeSerializer<EmptyRun>
    {
        protected override void Configure()
        {
        }
    }
}
