using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification
{
	/// <summary>
	/// Fraction for rating icons. By default the scale runs from 0 to the icon count.
	/// </summary>
	public sealed class RatingMinMaxCalculation : ISyntaxLocalCalculation<double>
	{
		public RatingMinMaxCalculation(ModableValue<double> min,ModableValue<double> max, int iconCount)
		{
			// A zero or negative count would make the automatic maximum invalid, so it is rejected
			// up front.
			if (iconCount <= 0)
				throw new ArgumentOutOfRangeException(nameof(iconCount), iconCount, "Must be greater than zero");

			Min = min;
			Max = max;
			IconCount = iconCount;
		}

		public int IconCount { get; }
		public ModableValue<double> Max { get; }
		public ModableValue<double> Min { get; }
		public double Value { get; }

		private (double, double) CalculateMinMax()
		{
			// Example: 5 icons with both bounds automatic give the range 0..5.
			var min = Min.Mode == SettingMode.Automatic ? 0.0 : Min.Value;
			var max = Max.Mode == SettingMode.Automatic ? IconCount : Max.Value;

			return (min, max);
		}

		public double Calculate(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, ISyntaxPropertyResolver propertyResolver)
		{
			var data = DataPointer.GetData(path, ambientContext);
			// Missing or non-numeric data shows no icons.
			if (data is null || !data.IsSingleInline(out NumberRun? numeric))
				return 0.0;


			var value = numeric.Number.Value;
			(var min, var max) = CalculateMinMax();

			// A degenerate range shows all icons rather than dividing by zero.
			if (max.IsLessThanOrCloseTo(min))
				return 1.0;

			// Example: range 0..5 with value 7 is clamped to 5, giving 1.0; value 2 gives 0.4.
			if (value > max)
				value = max;
			if (value < min)
				value = min;

			// The calculation should not take into account the number of icons to produce the fraction. This calculation
			// will return a fraction between 0 and 1 and other services will take care of the number of icons
			return (value - min) / (max - min);
		}
	}
}
