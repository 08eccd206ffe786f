using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using System;

namespace Dratanor.Oak.Core.Processes.PlotHarvest
{
	/// <summary>
	/// Contains some processing functions for plot harvesting
	/// </summary>
	public static class PlotHarvestFunctions
	{
		/// <summary>
		/// Creates the value axis definition.
		/// </summary>
		/// <param name="axisConfiguration">
		/// The axis configuration.
		/// </param>
		/// <returns>
		/// The value axis definition.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">
		/// Thrown if the axis type is unknown.
		/// </exception>
		public static IValueAxisDefinition CreateValueAxisDefinition(ValueAxisConfiguration axisConfiguration)
		{
			// Normal and Percent both build a linear axis and differ only in the boolean passed
			// fourth; Funnel takes no overflow setting.
			switch (axisConfiguration.AxisType)
			{
			case AxisType.Normal:
				return new LinearValueAxisDefinition(axisConfiguration.MinValue, axisConfiguration.MaxValue, axisConfiguration.MajorValue, true, axisConfiguration.AllowOverflow);

			case AxisType.Percent:
				return new LinearValueAxisDefinition(axisConfiguration.MinValue, axisConfiguration.MaxValue, axisConfiguration.MajorValue, false, axisConfiguration.AllowOverflow);

			case AxisType.Funnel:
				return new FunnelAxisDefinition(axisConfiguration.MinValue, axisConfiguration.MaxValue, axisConfiguration.MajorValue);
			}

			// A newly added axis type must get a case above, or building its definition fails here
			// at run time.
			throw new InvalidOperationException($"Unknown axis type: {axisConfiguration.AxisType}");
		}
	}
}
