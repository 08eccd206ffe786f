/*
 * Takes a line's measured chunks and returns them with trimming applied.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.Text.Results
{
    public interface ILineTrimmer
    {
        ImmutableArray<IMeasuredChunk> ApplyTrimming(ImmutableArray<IMeasuredChunk> queue);
    }
}
