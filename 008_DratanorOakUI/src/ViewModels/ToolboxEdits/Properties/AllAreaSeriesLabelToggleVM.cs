/*
 * Area-chart variant of the all-series label toggle that passes its keys and commands straight to
 * the base class and changes only the tooltip texts.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class AllAreaSeriesLabelToggleVM : AllSeriesLabelsToggleVM
	{
		public AllAreaSeriesLabelToggleVM(
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base(plotDefinitionKey,pageObjectKey, commands)
		{
			// These are set after the base constructor has run, so they replace its segment-label
			// tooltips.
			TooltipDisabled = "Add point labels";
			TooltipEnabled = "Remove point labels";
		}
	}
}
