/*
 * Holds only the syntax node path of a legend series, stored unchecked, for its gizmo.
 */
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class LegendSeriesGizmoSource : INodeGizmoSource
{
	#region Constructors

	public LegendSeriesGizmoSource(ISyntaxNodePath nodePath)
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
