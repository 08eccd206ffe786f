/*
 * Exposes a single IRenderArtifact.
 */
using Dratanor.Elements;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IArtifactPreview
    {
        IRenderArtifact Artifact { get; }
    }
}
