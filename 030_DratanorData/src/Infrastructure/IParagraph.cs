/*
 * A paragraph as text content, made of an ordered immutable array of runs.
 */
using System.Collections.Immutable;

namespace Dratanor.Data.Infrastructure
{
    public interface IParagraph : ITextContent, IDataEquatable<ITextContent, ContentConfig>, IDataEquatable<IParagraph, ContentConfig>
    {
        ImmutableArray<IRun> Runs { get; }
    }
}
