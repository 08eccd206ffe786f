/*
 * Renders a donut gauge by stacking layers in a panel. The layers are an optional secondary track,
 * a primary arc for the filled fraction, a transparent DonutGaugeElement that carries the border,
 * and an optional centred child. All geometry derives from one rectangle unit. The fill mode
 * decides the primary ring's thickness and radius offset, and whether the border layer goes before
 * or after the fills. The panel is scaled uniformly to the unit and then sized with lengths from
 * AdjustModeDonut.
 */
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Modifiers.Renderers;

public sealed class DonutGaugeSyntaxRenderer : IModifierSyntaxNodeRenderer<DonutGaugeSyntaxAnnotation>
{
	/// <summary>
	/// Uses the same mapping as the circular renderer, except that two automatic sides yield
	/// fit-to-size. For example, automatic width with an absolute height of 40 gives a width of
	/// absolute 40. Any other state of a, apart from fit-to-content, is returned unchanged.
	/// </summary>
	internal static ModableLength AdjustModeDonut(ModableLength a, ModableLength b, double unitSize)
	{
		if (a.State == ModableLengthState.Automatic)
		{
			switch (b.State)
			{
				case ModableLengthState.Automatic:
					return ModableLength.FitToSize;
				case ModableLengthState.Absolute:
					return b;
				case ModableLengthState.FitToSize:
					return b;
				case ModableLengthState.FitToContent:
					return ModableLength.Absolute(unitSize);
				case ModableLengthState.Relative:
					return ModableLength.Absolute(unitSize);
			}
		}
		else if (a.State == ModableLengthState.FitToContent)
		{
			return ModableLength.Absolute(unitSize);
		}

		return a;
	}

	public static Element Render(ISyntaxNodePath path, DonutGaugeSyntaxAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
	{
		var style = FractionGraphicsStyle.Resolve(path, properties);
		var panel = DefaultPanel.Create();

		var unitSize = SizeCalculation.CalculateGraphicalUnitSize(ModableDouble.Automatic, 1, GraphicsKind.Rectangle);

		// Half the unit is the outer radius. For example, a unit of 100 gives 50, and a style
		// thickness of 1 then gives a ring thickness of 25.
		var angleOffset = unitSize / 2;
		var thickness = angleOffset / 2 * annotation.DonutGaugeStyle.Thickness;

		// This is the radius to the ring's centre line, placing its outer edge at the half unit.
		// In the example above, 50 - 12.5 gives 37.5.
		var radiusOrSo = angleOffset - (thickness / 2);
		var startAngle = annotation.DonutGaugeStyle.StartAngle;

		if (annotation.DonutGaugeStyle.FillMode == DonutFillMode.Overhanging)
		{
			// Overhanging mode shrinks the radius by a quarter of the fill factor's excess over 1,
			// so the widened primary ring stays inside the unit.
			radiusOrSo -= radiusOrSo * (DonutStyleModesExtensions.GetFillFactor(DonutFillMode.Overhanging) - 1) / 4;
		}


		// The border-carrying element is transparent and spans the full sweep, so it shows only
		// the border over the other layers.
		var background = DonutGaugeElement.Create(path)
		                                  .WithZOrder(style.ZOrder)
		                                  .WithBackgroundBrush(new SolidColorBrush(Colors.Transparent))
		                                  .WithBorder(style.BorderThickness, style.BorderColor)
		                                  .WithDonutThickness(thickness)
		                                  .WithRadius(radiusOrSo)
		                                  .WithUnitSize(unitSize)
		                                  .WithStartAngle(startAngle)
		                                  .WithEndAngle(annotation.DonutGaugeStyle.StartAngle + annotation.DonutGaugeStyle.SweepAngle)
		                                  .WithCornerStyle(annotation.DonutGaugeStyle.CornerStyle);

		// Secondary track is skipped only when a normal or overhanging gauge is completely filled.
		if (!style.Fraction.IsCloseTo(1) || (annotation.DonutGaugeStyle.FillMode != DonutFillMode.Normal && annotation.DonutGaugeStyle.FillMode != DonutFillMode.Overhanging))
		{
			var secondaryBrush = new SolidColorBrush(style.SecondaryFill);

			var secondaryFill = DonutShape.Create()
			                              .WithZOrder(style.ZOrder)
			                              .WithBackgroundBrush(secondaryBrush)
			                              .WithDonutThickness(thickness)
			                              .WithRadius(radiusOrSo)
			                              .WithUnitSize(unitSize)
			                              .WithStartAngle(startAngle)
			                              .WithEndAngle(annotation.DonutGaugeStyle.StartAngle + annotation.DonutGaugeStyle.SweepAngle)
			                              .WithCornerStyle(annotation.DonutGaugeStyle.CornerStyle);

			// Only normal mode trims the track. Other modes keep the full-sweep track underneath
			// the fill.
			if (annotation.DonutGaugeStyle.FillMode == DonutFillMode.Normal)
			{
				// For a full-circle sweep the track stays whole, but it is drawn at 95% of the
				// ring thickness on the same centre line, so its edges sit just inside the primary
				// ring.
				if (annotation.DonutGaugeStyle.SweepAngle >= 360)
				{
					secondaryFill = secondaryFill.WithDonutThickness(thickness * 0.95);
				}
				else
				{
					// Otherwise the track starts where the fill ends. For example, a start of 0, a
					// sweep of 270 and a fraction of 0.5 give 135.
					var fractionalEndAngle = annotation.DonutGaugeStyle.StartAngle + annotation.DonutGaugeStyle.SweepAngle * style.Fraction;

					if (annotation.DonutGaugeStyle.CornerStyle == DonutCornerStyle.Rounded)
					{
						var cornerRadius = secondaryFill.CalculateCornerRadius();
						var cornerDisplacement = secondaryFill.CalculateRoundedCornerAngleDisplacement(cornerRadius);

						const double SWEEP_MULTIPLIER = 1.5; // In some cases the corners overlap in which case nothing is rendered. this mitigates it.

						// With rounded corners, the track start moves back by 1.5 corner
						// displacements so it overlaps the fill's rounded end. It is never moved
						// back past one degree after the gauge start.
						fractionalEndAngle = Math.Max(annotation.DonutGaugeStyle.StartAngle + 1, fractionalEndAngle - (SWEEP_MULTIPLIER * cornerDisplacement));
					}

					secondaryFill = secondaryFill.WithStartAngle(fractionalEndAngle);
				}
			}

			panel = panel.AddChild(secondaryFill);
		}

		// Overhanging mode puts the border below the fill; other modes add it after the fill so it
		// draws on top.
		if (annotation.DonutGaugeStyle.FillMode == DonutFillMode.Overhanging)
		{
			panel = panel.AddChild(background);
		}

		// A fraction close to zero draws no primary arc. The secondary track and the border are
		// still drawn.
		if (!style.Fraction.IsCloseTo(0))
		{
			var factor = DonutStyleModesExtensions.GetFillFactor(annotation.DonutGaugeStyle.FillMode);

			// The mode's fill factor scales the primary ring's thickness. The radius offsets below
			// use this already scaled thickness.
			thickness *= factor;

			switch (annotation.DonutGaugeStyle.FillMode)
			{
				case DonutFillMode.OuterEdge:
					// Outer and inner edge modes shift the centre line by the scaled thickness so the
					// primary ring lines up with one edge of the track.
					radiusOrSo -= thickness * (1 - factor);
					break;
				case DonutFillMode.InnerEdge:
					radiusOrSo += thickness * (1 - factor);
					break;
			}

			var primaryBrush = new SolidColorBrush(style.PrimaryFill);

			var fill = DonutShape.Create()
			                     .WithZOrder(style.ZOrder)
			                     .WithBackgroundBrush(primaryBrush)
			                     .WithDonutThickness(thickness)
			                     .WithRadius(radiusOrSo)
			                     .WithUnitSize(unitSize)
			                     .WithStartAngle(annotation.DonutGaugeStyle.StartAngle)
			                     .WithEndAngle(annotation.DonutGaugeStyle.StartAngle + annotation.DonutGaugeStyle.SweepAngle * style.Fraction)
			                     .WithCornerStyle(annotation.DonutGaugeStyle.CornerStyle);

			panel = panel.AddChild(fill);
		}

		if (annotation.DonutGaugeStyle.FillMode != DonutFillMode.Overhanging)
		{
			panel = panel.AddChild(background);
		}

		// RenderToSingleChild may return null, and in that case nothing is placed in the centre.
		var fan = childRenderer.RenderToSingleChild();

		if (fan is not null)
		{
			// The child is centred in a border of its own, so it is aligned in the middle of the
			// donut rather than filling the panel.
			var unyieldingBorder = Border.Create()
			                             .WithZOrder(style.ZOrder)
			                             .WithChild(fan)
			                             .WithHorizontalAlignment(HorizontalAlignment.Center)
			                             .WithVerticalAlignment(VerticalAlignment.Center);

			panel = panel.AddChild(unyieldingBorder);
		}

		var decorator = UniformDecorator.Create().WithChild(panel).WithDefaultSize(unitSize);

		// Width and height each take the other as counterpart, so an automatic side follows the
		// specified side.
		var width = AdjustModeDonut(style.Width, style.Height, unitSize);
		var height = AdjustModeDonut(style.Height, style.Width, unitSize);

		return SizeCalculation.CreateDecorator(decorator, width, height, style.Margin, unitSize, style.HorizontalAlignment, style.VerticalAlignment);
	}
}
