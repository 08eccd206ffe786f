/*
 * Colors a data point by where its number falls between the minimum and maximum of a min/max
 * calculation, blending from the minimum color to the maximum color. The number is read through
 * the chained property's path in the ambient context. The range comes from the calculation result
 * collection. The color is returned with the stored origin.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class CalculatedGradientValue : ISyntaxPropertyValue<System.Windows.Media.Color>
	{
		private readonly MinMaxSyntaxCalculation _calculation;
		private readonly System.Windows.Media.Color _maxColor;
		private readonly System.Windows.Media.Color _minColor;
		private readonly PropertyOrigin _origin;

		public CalculatedGradientValue(System.Windows.Media.Color minColor, System.Windows.Media.Color maxColor, MinMaxSyntaxCalculation calculation, PropertyOrigin origin)
		{
			_minColor=minColor;
			_maxColor=maxColor;
			_calculation=calculation;
			_origin=origin;
		}

		private System.Windows.Media.Color MapValueToColor(double value, double min, double max)
		{
			// When max is below min, the range is clamped to zero.
			var range=Math.Max(0, max-min);

			// The ordering of these checks means a zero range never reaches the division. When min
			// equals max, any value is either at least max (max color) or below min (min color).
			if (value>=max)
				return _maxColor;

			// An infinite range, for example from an infinite bound, falls back to the minimum
			// color.
			if (value<min || double.IsInfinity(range))
				return _minColor;

			// Example: min 10, max 30, value 15 gives p = 5/20 = 0.25, a quarter of the way from
			// the minimum color toward the maximum color.
			var p=(value-min)/range;
			return _minColor.LerpWithColor(_maxColor, (float)p);
		}

		private System.Windows.Media.Color ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<System.Windows.Media.Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			// A path with no data, or data that is not a NumberRun, counts as 0 and is then mapped
			// through the same range.
			double value=0;
			var pathResult=DataPointer.GetData(chainedProperty.Path, ambientContext);
			if (pathResult.HasValue)
			{
				if (pathResult.Value is NumberRun nr)
					value=nr.Number.Value;
			}

			var calculationResult=calculations.GetCalculation(_calculation);
			return MapValueToColor(value, calculationResult.MinValue, calculationResult.MaxValue);
		}

		public ITraceableValue<System.Windows.Media.Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<System.Windows.Media.Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			return new TraceableValue<System.Windows.Media.Color>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
		}
	}
}
