/*
 * Gizmo source identified only by a syntax node path, which is fixed when it is constructed.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering;

public sealed class ConnectorGizmoSource : IGizmoSource
{
    public ConnectorGizmoSource(ISyntaxNodePath nodePath)
    {
        NodePath = nodePath;
    }

    public ISyntaxNodePath NodePath { get; }
}
