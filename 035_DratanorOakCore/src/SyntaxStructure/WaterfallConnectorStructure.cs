/*
 * Holds a waterfall connector's definition and node path before values are known; ToData adds the
 * start value and category index.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record WaterfallConnectorStructure(
	WaterfallConnectorDefinition Definition,
	SyntaxNodePath<WaterfallConnectorAnnotation> NodePath)
{
	public WaterfallConnectorData ToData(double fromValue, int fromCategoryIndex)
	{
		return new WaterfallConnectorData(Definition, NodePath, fromValue, fromCategoryIndex);
	}
}
