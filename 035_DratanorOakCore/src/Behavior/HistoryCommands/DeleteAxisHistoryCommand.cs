/*
 * Immutable request pairing a static customization target with a plot definition key; a null
 * target throws ArgumentNullException, while the key is stored unchecked.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeleteAxisHistoryCommand
	{
		public DeleteAxisHistoryCommand(IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
		{
			Target = target ?? throw new ArgumentNullException(nameof(target));
			PlotDefinitionKey = plotDefinitionKey;
		}

		public PlotDefinitionKey PlotDefinitionKey { get; }
		public IStaticCustomizationTarget Target { get; }
	}
}
