/*
 * Finds the first plot definition with a given key in a modifier group, checking its modifiers in
 * order and descending into nested groups where they appear; no match gives an empty Maybe.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using System.Linq;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
	public static class ModifierGroupExtensions
	{
		public static Maybe<IPlotDefinition> FindPlotDefinition(this ModifierGroup modifierGroup, PlotDefinitionKey plotDefinitionKey)
		{
			return modifierGroup.Modifiers.Select(x =>
			{
				switch (x)
				{
					case IPlotDefinitionProvider plotDefinitionProvider when plotDefinitionProvider.PlotDefinition.Key == plotDefinitionKey:
						return new Maybe<IPlotDefinition>(plotDefinitionProvider.PlotDefinition);
					// A group that is also a provider with a different key lands here, so its
					// children are still searched.
					case ModifierGroup childGroup:
						var maybePlotDefinition = childGroup.FindPlotDefinition(plotDefinitionKey);
						if (maybePlotDefinition.HasValue)
							return maybePlotDefinition;

						return Maybe<IPlotDefinition>.Empty;
					default:
						return Maybe<IPlotDefinition>.Empty;
				}
			}).NonEmpty().MaybeFirst();
		}
	}
}
