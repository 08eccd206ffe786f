/*
 * Two local calculations read the data at a node path and, when it is exactly one numeric inline,
 * map that number to a fraction; any other data, including none, yields 0. The first passes the
 * number with a fixed min and max to RatingMinMaxCalculation, and the second snaps it to whole
 * Harvey-ball steps.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.Infrastructure;
using Dratanor.Library;
using Dratanor.Oak.Core.SyntaxStructure.CalculatedValues;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.SyntaxStructure.Calculations;

public sealed class FixedRangeFractionCalculation : ISyntaxLocalCalculation<double>
{
	private readonly double _max;
	private readonly double _min;

	public FixedRangeFractionCalculation(double min, double max)
	{
		_min = min;
		_max = max;
	}

	public double Calculate(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, ISyntaxPropertyResolver propertyResolver)
	{
		var data = DataPointer.GetData(path, ambientContext);

		return data?.IsSingleInline(out NumberRun? singleInline) is true
			? RatingMinMaxCalculation.CalculateFraction(singleInline.Number!.Value, _min, _max)
			: 0.0;
	}
}

public sealed class SimpleHarveyBallsCalculation : ISyntaxLocalCalculation<double>
{
	private readonly int _maxValue;

	public SimpleHarveyBallsCalculation([SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")] int stepsCount)
	{
		// This is the highest step index. With 5 steps it is 4, so a value of 2.6 rounds to 3 and
		// gives 3 / 4 = 0.75, while Math.Round's default midpoint-to-even rule turns 2.5 into 2,
		// giving 0.5.
		_maxValue = stepsCount - 1;
	}

	public double Calculate(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, ISyntaxPropertyResolver propertyResolver)
	{
		var data = DataPointer.GetData(path, ambientContext);
		return data?.IsSingleInline(out NumberRun? singleInline) is true
			? Math.Round(singleInline.Number!.Value, 0).Clamp(0, _maxValue) / _maxValue
			: 0.0;
	}
}
