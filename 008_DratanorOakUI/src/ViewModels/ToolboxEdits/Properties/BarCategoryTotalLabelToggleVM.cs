/*
 * Bar-chart variant of the category total label toggle. It hands target, keys and commands to the
 * base class unchanged and adds no behaviour or tooltip text of its own.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class BarCategoryTotalLabelToggleVM : CategoryTotalLabelToggleVM
	{
		public BarCategoryTotalLabelToggleVM(
			IStaticCustomizationTarget target,
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base(target, plotDefinitionKey, pageObjectKey, commands)
		{ }
	}
}
