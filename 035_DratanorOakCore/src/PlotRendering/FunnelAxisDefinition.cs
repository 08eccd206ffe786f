using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Value axis for funnel charts: the axis is centred on zero, so the range runs from minus half to
/// plus half of the computed maximum.
/// </summary>
public sealed class FunnelAxisDefinition : IValueAxisDefinition
{
	public ModableValue<double, AxisValueMode> MaxValue { get; }
	public ModableValue<double, AxisValueMode> MinValue { get; }
	public ModableDouble MajorTick { get; }
	public bool CoerceMaxValueAcrossVectors => MaxValue.Mode == AxisValueMode.AutomaticLinked;
	public bool CoerceMinValueAcrossVectors => MinValue.Mode == AxisValueMode.AutomaticLinked;
	public bool CoerceResolutionAcrossVectors => true;
	public bool AllowOverflow => false;
	public ImmutableArray<ModableAxisBreak> AxisBreaks => ImmutableArray<ModableAxisBreak>.Empty;

	public FunnelAxisDefinition(
		ModableValue<double, AxisValueMode> minValue, ModableValue<double, AxisValueMode> maxValue,
		ModableDouble majorValue
		)
	{
		// Only two manual bounds can be checked here; automatic bounds are not known until data
		// arrives.
		if (maxValue.Mode == AxisValueMode.Manual && 
		    minValue.Mode == AxisValueMode.Manual && minValue.Value > maxValue.Value)
		{
			throw new ArgumentOutOfRangeException(nameof(maxValue), "max value must be greater than or equal to min value");
		}

		MinValue = minValue;
		MaxValue = maxValue;
		MajorTick = majorValue;
	}

	public IValueAxis CreateValueAxis(double minValue, double maxValue, double resolution, AxisBreak? axisBreak)
	{
		var max = maxValue;
		if (MaxValue.Mode == AxisValueMode.Manual)
		{
			max = MaxValue.Value;
		}

		//calculate majorTick
		double majorTick;
		if (MajorTick.State == ModableState.Manual) 
			majorTick = MajorTick.Value;
		else
			majorTick = ValueAxisResources.CalculateAutomaticMajorTickSpan(resolution, minValue, max);

		var calculatedMax = max;
		// A zero or near-zero tick would make the division below blow up, so rounding is skipped.
		if (!majorTick.IsLessThanOrCloseTo(0)) //do not do anything if max and min values are equal so that values those are close to each others are not shifting to one if existing
		{
			//check autoscale and overflow
			if (MaxValue.Mode == AxisValueMode.Automatic || MaxValue.Mode == AxisValueMode.AutomaticLinked)
			{
				//Shift max to ensure there is no overflow,
				//but do not shift if max value is already at
				//a multiple of the major tick
				calculatedMax -= 0.1 / resolution; //align to same value as renderer picker
				// Rounds up to the next major tick, e.g. max 97, tick 20 gives 100; a max of
				// exactly 100 stays 100 because of the small shift above.
				calculatedMax = Math.Ceiling(calculatedMax / majorTick) * majorTick;
			}
		}

		// The minimum passed in is ignored here; the funnel axis is symmetric, e.g. max 100 gives
		// -50 to 50.
		return new LinearValueAxis(-calculatedMax/2, calculatedMax/2, majorTick, resolution);
	}
}
