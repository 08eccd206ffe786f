/*
 * Pairs a plot definition key with the customization target used inside that plot. The constructor
 * rejects a null target and stores the key as given.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;

#nullable enable

namespace Dratanor.Oak.Core.Modification.Styling
{
	public sealed class StaticCustomizationPlotTarget
	{
		public StaticCustomizationPlotTarget(PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target) {
			PlotDefinitionKey = plotDefinitionKey;
			Target = target ?? throw new ArgumentNullException(nameof(target));
		}

		public PlotDefinitionKey PlotDefinitionKey { get; }

		public IStaticCustomizationTarget Target { get; }
	}
}
