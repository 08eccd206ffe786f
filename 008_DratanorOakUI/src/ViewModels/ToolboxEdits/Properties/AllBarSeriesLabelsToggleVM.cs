/*
 * Bar-chart variant of the all-series label toggle that adds nothing of its own, so it keeps the
 * base commands, state parsing and segment-label tooltip texts.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class AllBarSeriesLabelsToggleVM: AllSeriesLabelsToggleVM
	{
		public AllBarSeriesLabelsToggleVM(
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base(plotDefinitionKey, pageObjectKey, commands)
		{
		}
	}
}
