/*
 * Holds a whole pie's node path, bounds and size for its gizmo; the path is stored without a null
 * check.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class PieFullGizmoSource : INodeGizmoSource
{
	#region Constructors

	public PieFullGizmoSource(ISyntaxNodePath nodePath, Rectangle bounds, double size)
	{
		NodePath = nodePath;
		Bounds = bounds;
		Size = size;
	}

	#endregion Constructors

	#region Properties

	public Rectangle Bounds
	{
		get;
	}

	public double LabelMargin
	{
		get;
	}

	public ISyntaxNodePath NodePath
	{
		get;
	}

	public double Size
	{
		get;
	}

	#endregion Properties
}
