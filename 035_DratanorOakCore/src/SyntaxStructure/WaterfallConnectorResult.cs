/*
 * Pairs a connector's data with its resolved color, z-order, line thickness and dash style.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record WaterfallConnectorResult(
	Color Color,
	int ZOrder,
	double LineThickness,
	Dratanor.Elements.Primitives.Line LineDashStyle,
	WaterfallConnectorData Connector)
{
	public ISyntaxNodePath NodePath => Connector.NodePath;
}
