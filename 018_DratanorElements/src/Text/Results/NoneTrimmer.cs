/*
 * Trimmer that returns every chunk queue unchanged, shared through one static instance.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.Text.Results;

public sealed class NoneTrimmer : ILineTrimmer
{
    public static readonly NoneTrimmer Instance = new();

    public ImmutableArray<IMeasuredChunk> ApplyTrimming(ImmutableArray<IMeasuredChunk> queue) => queue;
}
