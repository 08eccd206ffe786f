/*
 * Identifies one axis break on one value axis by copying both keys out of an axis break annotation
 * when the selection is constructed.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

[PublicAPI]
public class AxisBreakSelection : IAxisBreakSelection
{
	/// <summary>
	/// The annotation itself is not kept; only its two keys are stored.
	/// </summary>
	public AxisBreakSelection(AxisBreakAnnotation axisBreakAnnotation)
	{
		ValueAxisKey = axisBreakAnnotation.ValueAxisKey;
		AxisBreakKey = axisBreakAnnotation.AxisBreakKey;
	}

	public AxisBreakKey AxisBreakKey
	{
		get;
	}

	public ValueAxisKey ValueAxisKey
	{
		get;
	}
}
