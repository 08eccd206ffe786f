/*
 * Clustered-bar variant of the bar segment label toggle. It forwards every argument and inherits
 * all of its behaviour and tooltip texts through BarSeriesSegmentLabelToggleVM.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class ClusteredBarSeriesSegmentLabelToggleVM : BarSeriesSegmentLabelToggleVM
	{
		public ClusteredBarSeriesSegmentLabelToggleVM(
			IStaticCustomizationTarget target,
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base(target, plotDefinitionKey, pageObjectKey, commands)
		{
		}
	}
}
