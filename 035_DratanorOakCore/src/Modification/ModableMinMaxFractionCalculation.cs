using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;
using MinMaxSyntaxCalculation = Dratanor.Oak.Core.SyntaxStructure.MinMaxSyntaxCalculation;

namespace Dratanor.Oak.Core.Modification
{
	/// <summary>
	/// Maps a data value to a 0..1 gauge fraction. Each bound is either fixed or taken from an
	/// aggregate over the data.
	/// </summary>
	public sealed class ModableMinMaxFractionCalculation : ISyntaxLocalCalculation<double>
	{
		public ModableMinMaxFractionCalculation(ModableValue<double> min, ModableValue<double> max, MinMaxSyntaxCalculation calculation)
		{
			Calculation = calculation;
			Min = min;
			Max = max;
		}

		private MinMaxSyntaxCalculation Calculation { get; }
		public ModableValue<double> Max { get; }
		public ModableValue<double> Min { get; }
		public double Value { get; }

		/// <summary>
		/// With both bounds automatic, the auto rules below decide the pair. With only one
		/// automatic, that side takes the raw aggregate and the fixed side keeps its value.
		/// </summary>
		private (double, double) CalculateAbsoluteMinMax(MinMaxSyntaxCalculation.Result aggregation)
		{
			var min = Min.Value;
			var max = Max.Value;

			if (Min.Mode == SettingMode.Automatic && Max.Mode == SettingMode.Automatic)
			{
				var (autoMin, autoMax) = (aggregation.MinValue, aggregation.MaxValue);

				(min, max) = CalculateAutoMinMax(autoMin, autoMax);
			}
			else if (Min.Mode == SettingMode.Automatic)
			{
				min = aggregation.MinValue;
			}
			else if (Max.Mode == SettingMode.Automatic)
			{
				max = aggregation.MaxValue;
			}

			return (min, max);
		}

		/// <summary>
		/// Example: aggregates 0.2..0.8 give 0..1, 0..250 give 0..250, and -5..40 give -5..40.
		/// </summary>
		public static (double, double) CalculateAutoMinMax(double aggregatedMin, double aggregatedMax)
		{
			double min, max;

			// The lower bound is pinned to zero only when no value is negative.
			if (aggregatedMin >= 0)
			{
				if (aggregatedMax <= 1)
				{
					// 0 and 1 are the included values when all values are between 0 and 1
					min = 0.0;
					max = 1.0;
				}
				else
				{
					// automatic gauges set the maximum to the aggregated max when all values are positive.
					// This results in a fraction of 1 for the aggregated max which is desirable for gauges
					min = 0.0;
					max = aggregatedMax;
				}
			}
			else
			{
				// the min and max are the true minimum and maximum of the data
				min = aggregatedMin;
				max = aggregatedMax;
			}

			return (min, max);
		}

		public double Calculate(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, ISyntaxPropertyResolver propertyResolver)
		{
			// Missing or non-numeric data gives an empty gauge (0) rather than an error.
			var data = DataPointer.GetData(path, ambientContext);
			if (!data.HasValue || !(data.Value is NumberRun numeric))
				return 0.0;

			var value = numeric.Number.Value;
			var aggregation = calculations.GetCalculation(Calculation, propertyResolver);

			var (min, max) = CalculateAbsoluteMinMax(aggregation);

			// Equal or inverted bounds would divide by zero or flip the sign, so the gauge reads
			// full instead.
			if (max.IsLessThanOrCloseTo(min))
				return 1.0;

			// Clamping keeps the fraction within 0..1. Example: min 0, max 200, value 250 gives
			// 1.0.
			if (value > max)
				value = max;
			if (value < min)
				value = min;

			// Example: min 0, max 200, value 50 gives 0.25.
			return (value - min) / (max - min);
		}
	}
}
