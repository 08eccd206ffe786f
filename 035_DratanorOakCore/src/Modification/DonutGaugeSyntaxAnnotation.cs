/*
 * Graphics-domain gauge annotation holding a producer and a DonutGaugeStyle, together with the
 * immutable style type that groups the donut's start angle, sweep angle, thickness, corner style
 * and fill mode. Only the producer is null-checked; the style and its numbers are stored without
 * validation.
 */
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification
{
	public sealed class DonutGaugeSyntaxAnnotation : IGaugeAnnotation
	{
		public DonutGaugeSyntaxAnnotation(ISyntaxNodeProducer producer, DonutGaugeStyle donutGaugeStyle)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			DonutGaugeStyle = donutGaugeStyle;
		}

		public FilterDomain Domain => FilterDomain.Graphics;

		public DonutGaugeStyle DonutGaugeStyle { get; }

		/// <summary>
		/// Never assigned, so this is always false.
		/// </summary>
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
	}

	public sealed class DonutGaugeStyle
	{
		public DonutGaugeStyle(double startAngle, double sweepAngle, double thickness, DonutCornerStyle cornerStyle, DonutFillMode fillMode)
		{
			StartAngle = startAngle;
			SweepAngle = sweepAngle;
			Thickness = thickness;
			FillMode = fillMode;
			CornerStyle = cornerStyle;
		}

		public DonutCornerStyle CornerStyle { get; }
		public DonutFillMode FillMode { get; }
		public double StartAngle { get; }
		public double SweepAngle { get; }
		public double Thickness { get; }
	}
}
