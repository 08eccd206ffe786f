/*
 * Bar-chart variant of the series segment label toggle that adds nothing to its base. It is not
 * sealed, and the clustered-bar toggle derives from it.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public class BarSeriesSegmentLabelToggleVM : SeriesSegmentLabelToggleVM
	{
		public BarSeriesSegmentLabelToggleVM(
			IStaticCustomizationTarget target,
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base(target, plotDefinitionKey, pageObjectKey, commands)
		{
		}
	}
}
