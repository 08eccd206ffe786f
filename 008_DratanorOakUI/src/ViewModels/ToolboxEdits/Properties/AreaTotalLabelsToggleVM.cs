/*
 * Area-chart variant of the all-total-labels toggle that forwards the plot key, page object key
 * and commands to its base and adds no behaviour or tooltip of its own.
 */
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class AreaTotalLabelsToggleVM : AllTotalLabelsToggleVM
	{
	
		public AreaTotalLabelsToggleVM(
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base (plotDefinitionKey, pageObjectKey, commands)
		{}
	}
}
