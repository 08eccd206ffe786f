/*
 * Clustered-bar variant of the all-series label toggle that only forwards its arguments, so its
 * commands, state parsing and tooltip texts are those of the base class.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class AllClusteredBarSeriesLabelsToggleVM : AllSeriesLabelsToggleVM
	{
		public AllClusteredBarSeriesLabelsToggleVM(
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base (plotDefinitionKey, pageObjectKey, commands)
		{

		}
	}
}
