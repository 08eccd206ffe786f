/*
 * Node gizmo source that wraps a single syntax node path for a chevron gizmo.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering;

public sealed class ChevronGizmoSource : INodeGizmoSource
{
	public ChevronGizmoSource(ISyntaxNodePath nodePath)
	{
		NodePath = nodePath;
	}

	public ISyntaxNodePath NodePath { get; }
}
