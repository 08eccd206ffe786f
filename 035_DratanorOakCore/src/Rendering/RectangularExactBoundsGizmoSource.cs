/*
 * Pairs a node path with explicit bounds, so the gizmo's rectangle is fixed when it is built
 * rather than looked up later.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering;

public sealed class RectangularExactBoundsGizmoSource : INodeGizmoSource
{
	#region Constructors

	public RectangularExactBoundsGizmoSource(
		ISyntaxNodePath nodePath,
		Rectangle bounds)
	{
		NodePath = nodePath;
		Bounds = bounds;
	}

	#endregion Constructors

	#region Properties

	public Rectangle Bounds
	{
		get;
	}

	public ISyntaxNodePath NodePath
	{
		get;
	}

	#endregion Properties
}
