/*
 * Bundles a label's node path with its label calculation result and optional arrange data for a
 * label gizmo; none of the arguments is null-checked.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
namespace Dratanor.Oak.Core.Rendering;

public sealed class LabelGizmoSource :
	INodeGizmoSource
{
	#region Constructors

	public LabelGizmoSource(
		ISyntaxNodePath nodePath,
		ILabelCalculationResult calculation,
		object? arrangeData)
	{
		ArrangeData = arrangeData;
		Calculation = calculation;
		NodePath = nodePath;
	}

	#endregion Constructors

	#region Properties

	/// <summary>
	/// Typed as object and may be null, so consumers must test and cast it themselves.
	/// </summary>
	public object? ArrangeData
	{
		get;
	}

	public ILabelCalculationResult Calculation
	{
		get;
	}

	public ISyntaxNodePath NodePath
	{
		get;
	}

	#endregion Properties
}
