/*
 * Holds one waterfall connector together with its start value and start category index.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record WaterfallConnectorData(
	WaterfallConnectorDefinition Definition,
	SyntaxNodePath<WaterfallConnectorAnnotation> NodePath,
	double FromValue,
	int FromCategoryIndex)
{
}
