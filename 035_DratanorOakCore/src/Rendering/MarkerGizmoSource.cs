/*
 * Identifies a marker gizmo by node path. Both constructors end with only a path stored.
 */
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class MarkerGizmoSource : IGizmoSource
{
	#region Constructors

	/// <summary>
	/// Keeps just identifier.NodeKey, so the rest of the identifier is dropped.
	/// </summary>
	[Obsolete]
	public MarkerGizmoSource(SyntaxNodeIdentifier identifier)
	{
		NodePath = identifier.NodeKey;
	}

	public MarkerGizmoSource(ISyntaxNodePath nodePath)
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
