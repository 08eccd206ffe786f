/*
 * Identifies an axis break on a plot by its value axis key and break key, and filters on both the
 * graphics and text domains.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class AxisBreakAnnotation(PlotDefinitionProducer producer, ValueAxisKey valueAxisKey, AxisBreakKey axisBreakKey) : ISyntaxNodeAnnotation
{
	public AxisBreakKey AxisBreakKey { get; } = axisBreakKey;

	public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;

	/// <summary>
	/// Has no setter or initializer, so it is always false.
	/// </summary>
	public bool IsFilled { get; }

	/// <summary>
	/// Typed as the interface, though the constructor accepts only a PlotDefinitionProducer.
	/// </summary>
	public ISyntaxNodeProducer Producer { get; } = producer;

	public ValueAxisKey ValueAxisKey { get; } = valueAxisKey;
}
