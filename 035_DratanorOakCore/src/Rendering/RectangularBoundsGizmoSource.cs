/*
 * Holds only a node path, so any bounds for this gizmo must come from elsewhere.
 */
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class RectangularBoundsGizmoSource : INodeGizmoSource
{
	#region Constructors

	public RectangularBoundsGizmoSource(ISyntaxNodePath nodePath)
	{
		NodePath = nodePath;
	}

	#endregion Constructors

	#region Properties

	public ISyntaxNodePath NodePath
	{
		get;
	}

	#endregion Properties
}
