/*
 * Area-chart variant of the category total label toggle. It forwards target, keys and commands
 * unchanged, so target mapping, commands and tooltips all come from the base class.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class AreaCategoryTotalLabelToggleVM : CategoryTotalLabelToggleVM
	{
		public AreaCategoryTotalLabelToggleVM(
			IStaticCustomizationTarget target,
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base(
			target,
			plotDefinitionKey,
			pageObjectKey,
			commands
		)
		{ }
	}
}
