/*
 * Render output shaped as a tree: its own artifacts, child results, a hash string and a recursive
 * walk over the artifacts in order.
 */
using System.Collections.Immutable;
using System.Collections.Generic;

namespace Dratanor.Elements.Results
{
    public interface IRenderResult
    {
        ImmutableArray<IRenderArtifact> Artifacts { get; }
        ImmutableArray<RenderResult> ChildResults { get; }

        string GetArtifactHashCode();

        IEnumerable<IRenderArtifact> GetOrderedArtifactsRecursive();
    }
}
