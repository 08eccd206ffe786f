/*
 * Bar-chart variant of the all-total-labels toggle that only forwards its keys and commands to the
 * base class.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class BarTotalLabelsToggleVM : AllTotalLabelsToggleVM
	{
		public BarTotalLabelsToggleVM(
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base(plotDefinitionKey, pageObjectKey, commands)
		{
		}
	}
}
