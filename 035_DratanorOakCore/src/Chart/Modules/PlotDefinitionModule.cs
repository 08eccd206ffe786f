/*
 * Classifies plot definitions by their runtime type and can switch overflow on every value axis of
 * a plot. The Is checks match fixed sets of concrete definition types, and IsContinuous builds on
 * IsCombined to decide per series for combined plots.
 */
using Grunt.Chromatics;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Chart.Modules
{
	public static class PlotDefinitionModule
	{
		#region DETERMINE

		/// <summary>
		/// Uses is checks, so subclasses of these four types also count.
		/// </summary>
		public static bool Is100Type(IPlotDefinition plotDefinition)
		{
			return plotDefinition is Stacked100AreaPlotDefinition ||
				   plotDefinition is Stacked100BarPlotDefinition ||
				   plotDefinition is Stacked100ColumnPlotDefinition ||
				   plotDefinition is Mekko100PlotDefinition;
		}

		public static bool IsCombined(IPlotDefinition plotDefinition)
		{
			return plotDefinition is StackedBarWithLinePlotDefinition ||
				   plotDefinition is ClusteredBarWithLinePlotDefinition;
		}

		/// <summary>
		/// A combined plot counts as continuous only when all its series use line settings; with no
		/// series at all, All returns true.
		/// </summary>
		public static bool IsContinuous(this IPlotDefinition plotDefinition)
		{
			if (IsCombined(plotDefinition))
			{
				return plotDefinition.Series.Items.All(x => x.Settings is CombineAsLinePlotSeriesSettings);
			}
			else
			{
				return plotDefinition is LinePlotDefinition
					|| plotDefinition is StackedAreaPlotDefinition
					|| plotDefinition is Stacked100AreaPlotDefinition;
			}
		}

		public static bool IsMekko(IPlotDefinition plotDefinition)
		{
			return plotDefinition is MekkoPlotDefinition
				|| plotDefinition is Mekko100PlotDefinition;
		}

		#endregion

		/// <summary>
		/// Lets every value axis of the plot draw past the chart's bounds, or keeps them all inside.
		/// </summary>
		public static IPlotDefinition SetPlotDefinitionAllowOverflow(this IPlotDefinition plotDefinition, bool allowOverflow)
			=> plotDefinition.WithValueAxisSettings(plotDefinition.ValueAxisSettings.Select(x => x.WithAllowOverflow(allowOverflow)).ToImmutableArray());
	}
}
