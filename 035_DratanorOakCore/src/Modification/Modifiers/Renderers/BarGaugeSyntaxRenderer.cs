/*
 * Renders a bar gauge node into a sized decorator. Render resolves the shared fraction style and
 * combines it with the annotation's corner radius and label placement into a BarGaugeStyle. It
 * then builds the gauge with an optional outside label, found under a text-flow graphics child,
 * and adds an optional inside label from a direct text-flow child. Finally it converts the width
 * and height modes into concrete lengths and wraps the gauge in a left-aligned decorator.
 */
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Modifiers.Renderers;

public static class BarGaugeSyntaxRenderer
{
	/// <summary>
	/// Only the first direct text-flow descendant is used. If there is none, the gauge is returned
	/// unchanged with no inside label.
	/// </summary>
	private static BarGaugeElement RenderInsideLabel(ISyntaxNodePath path, ISyntaxPropertyResolver properties,
	                                                 TextFlowSyntaxRenderer textFlowSyntaxRenderer, BarGaugeElement barGauge)
	{
		var directDescendents = path.GetDirectDescendents<TextFlowSyntaxAnnotation>();

		if (directDescendents.Any())
		{
			var innerTextFlowNode = directDescendents.First();

			var innerLabel = textFlowSyntaxRenderer.Render(innerTextFlowNode, properties);

			barGauge = barGauge.WithChild(innerLabel);
		}

		return barGauge;
	}

	/// <summary>
	/// Returns null when there is no text-flow graphics child, or when that child has no text-flow
	/// descendant. Only the first node at each level is considered.
	/// </summary>
	private static Element? RenderOutsideLabelFromSecondaryTextFlowNode(ISyntaxNodePath path, TextFlowSyntaxRenderer textFlowSyntaxRenderer, ISyntaxPropertyResolver properties)
	{
		var textFlowGraphicsNode = path.GetDirectDescendents<TextFlowGraphicsAnnotation>().FirstOrDefault();

		if (textFlowGraphicsNode is null) return null;

		return textFlowGraphicsNode.GetDirectDescendents<TextFlowSyntaxAnnotation>()
		                           .FirstOrDefault()?.Pipe(x => textFlowSyntaxRenderer.Render(x, properties));
	}

	public static Element Render(ISyntaxNodePath path, BarGaugeSyntaxAnnotation annotation, TextFlowSyntaxRenderer textFlowSyntaxRenderer, ISyntaxPropertyResolver properties)
	{
		var style = FractionGraphicsStyle.Resolve(path, properties);

		var barGaugeStyle = new BarGaugeStyle(style.Fraction, style.SecondaryFill, style.PrimaryFill, style.BorderColor, style.BorderThickness, annotation.CornerRadius,
		                                      annotation.BarGaugeLabelPlacement);

		var outsideLabel = RenderOutsideLabelFromSecondaryTextFlowNode(path, textFlowSyntaxRenderer, properties);

		var barGauge = BarGaugeElement.Create(path, barGaugeStyle, outsideLabel)
		                              .WithZOrder(style.ZOrder);

		barGauge = RenderInsideLabel(path, properties, textFlowSyntaxRenderer, barGauge);

		// One automatically sized rectangle unit gives the default extent that replaces
		// fit-to-content lengths below.
		var unitSize = SizeCalculation.CalculateGraphicalUnitSize(ModableDouble.Automatic, 1, GraphicsKind.Rectangle);

		var width = style.Width;

		// Automatic width becomes fit-to-size, so the bar takes the available width.
		// Fit-to-content width becomes a fixed one-unit width, and other states pass through
		// unchanged.
		if (width.State == ModableLengthState.Automatic)
			width = ModableLength.FitToSize;
		else if (width.State == ModableLengthState.FitToContent)
			width = ModableLength.Absolute(unitSize);

		var height = style.Height;

		// Height only converts fit-to-content. Unlike width, an automatic height is left as it is.
		if (height.State == ModableLengthState.FitToContent) height = ModableLength.Absolute(unitSize);

		// Horizontal alignment is fixed to left here, so the style's own horizontal alignment has
		// no effect on bar gauges.
		return SizeCalculation.CreateDecorator(barGauge, width, height, style.Margin, unitSize, HorizontalAlignment.Left, style.VerticalAlignment);
	}
}
