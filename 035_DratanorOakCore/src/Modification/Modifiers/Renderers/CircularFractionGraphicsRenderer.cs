/*
 * Draws a fraction as a pie in a panel. A secondary-filled ellipse forms the background, an
 * optional primary fill sits over it, and a CircularFractionElement carrying the border is added
 * last. The panel is scaled uniformly to one circle unit, and the resolved width and height,
 * linked to each other through AdjustMode, size the final decorator.
 */
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Modifiers.Renderers;

static class CircularFractionGraphicsRenderer
{
	public static Element Render(ISyntaxNodePath path, ISyntaxPropertyResolver properties)
	{
		var fractionNodeData = FractionGraphicsStyle.Resolve(path, properties);

		var background = EllipseShape.Create()
		                             .WithZOrder(fractionNodeData.ZOrder)
		                             .WithBackgroundBrush(new SolidColorBrush(fractionNodeData.SecondaryFill));

		Shape? fill = null;

		var primaryBrush = new SolidColorBrush(fractionNodeData.PrimaryFill);

		// A fraction close to 1 draws a full ellipse instead of a 360-degree pie. A fraction of
		// exactly 0 adds no fill layer, while tiny non-zero fractions still produce a thin slice.
		if (fractionNodeData.Fraction.IsCloseTo(1))
		{
			fill = EllipseShape.Create()
			                   .WithZOrder(fractionNodeData.ZOrder)
			                   .WithBackgroundBrush(primaryBrush);
		}
		else if (fractionNodeData.Fraction != 0)
		{
			// Angles start at -90 so the slice begins from the top of the circle. For example, a
			// fraction of 0.25 gives -90 to 0, a 90-degree sweep.
			fill = PieShape.Create()
			               .WithZOrder(fractionNodeData.ZOrder)
			               .WithBackgroundBrush(primaryBrush)
			               .WithAngles(-90, fractionNodeData.Fraction * 360 - 90);
		}

		var panel = DefaultPanel.Create().AddChild(background);

		if (fill is not null) panel = panel.AddChild(fill);

		var result = CircularFractionElement.Create(path)
		                                    .WithZOrder(fractionNodeData.ZOrder)
		                                    .WithBorder(fractionNodeData.BorderThickness, fractionNodeData.BorderColor);

		// The border element is added after the fill layers, so it comes last in the panel's child
		// order.
		panel = panel.AddChild(result);

		var unitSize = SizeCalculation.CalculateGraphicalUnitSize(ModableDouble.Automatic, 1, GraphicsKind.Circle);

		var decorator = UniformDecorator.Create().WithChild(panel).WithDefaultSize(unitSize);

		// Each side is adjusted with the other as its counterpart. This lets an automatic side
		// follow a fixed or fit-to-size side and keeps the circle's sides consistent.
		var width = AdjustMode(fractionNodeData.Width, fractionNodeData.Height, unitSize);
		var height = AdjustMode(fractionNodeData.Height, fractionNodeData.Width, unitSize);

		return SizeCalculation.CreateDecorator(decorator, width, height, fractionNodeData.Margin, unitSize, fractionNodeData.HorizontalAlignment, fractionNodeData.VerticalAlignment);
	}

	/// <summary>
	/// An automatic value takes the counterpart when that is fit-to-size or absolute, and becomes
	/// one unit when the counterpart is fit-to-content or relative. Fit-to-content always becomes
	/// one unit. Two automatic sides stay automatic, unlike AdjustModeDonut, which turns them into
	/// fit-to-size.
	/// </summary>
	private static ModableLength AdjustMode(ModableLength value, ModableLength counterpart, double unitSize)
	{
		return value.State switch
		{
			ModableLengthState.Automatic => counterpart.State switch
			{
				ModableLengthState.FitToSize => counterpart,
				ModableLengthState.Absolute => counterpart,
				ModableLengthState.FitToContent => ModableLength.Absolute(unitSize),
				ModableLengthState.Relative => ModableLength.Absolute(unitSize),
				_ => value
			},
			ModableLengthState.FitToContent => ModableLength.Absolute(unitSize),
			_ => value
		};
	}
}
