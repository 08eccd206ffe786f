/*
 * Collects render artifacts and enumerates them in the order they were added. Adding while an
 * enumeration is in progress makes the List enumerator throw.
 */
using Dratanor.Elements;
using System.Collections;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class RenderArtifactAccumulator : IEnumerable<IRenderArtifact>
{
    public void AddArtifact(IRenderArtifact artifact)
    {
        _list.Add(artifact);
    }

    public void AddArtifactRange(IEnumerable<IRenderArtifact> artifacts)
    {
        // Appends the sequence's items in their source order after any existing artifacts.
        _list.AddRange(artifacts);
    }

    public IEnumerator<IRenderArtifact> GetEnumerator()
    {
        return _list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _list.GetEnumerator();
    }

    private readonly List<IRenderArtifact> _list = [];
}
