using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public static class StaticStylePlotDefinitionExtensions
	{
		/// <summary>
		/// Puts the axis in place of the plot's axis with the same key; the other axes stay as they are.
		/// Every static-style plot definition returns its own type from WithValueAxisSettings.
		/// </summary>
		public static IStaticStylePlotDefinition ReplaceValueAxis(this IStaticStylePlotDefinition plotDefinition, ValueAxisSettings valueAxis)
		{
			return (IStaticStylePlotDefinition)plotDefinition.ValueAxisSettings
				.Select(x => x.Key == valueAxis.Key ? valueAxis : x)
				.ToImmutableArray()
				.Pipe(plotDefinition.WithValueAxisSettings);
		}
	}
}
