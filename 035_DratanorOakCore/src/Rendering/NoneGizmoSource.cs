/*
 * Holds a full syntax node identifier for a gizmo that draws nothing; a null identifier throws
 * ArgumentNullException.
 */
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class NoneGizmoSource : IGizmoSource
{
	#region Constructors

	public NoneGizmoSource(SyntaxNodeIdentifier identifier)
	{
		Identifier = identifier ?? throw new ArgumentNullException(nameof(identifier));
	}

	#endregion Constructors

	#region Properties

	public SyntaxNodeIdentifier Identifier
	{
		get;
	}

	#endregion Properties
}
