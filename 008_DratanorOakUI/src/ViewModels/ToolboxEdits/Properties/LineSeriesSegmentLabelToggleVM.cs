/*
 * Line-chart variant of the series segment label toggle that keeps the base behaviour for the
 * given target and changes only the tooltip texts to point-label wording.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class LineSeriesSegmentLabelToggleVM : SeriesSegmentLabelToggleVM
	{
		public LineSeriesSegmentLabelToggleVM(
			IStaticCustomizationTarget target,
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		) : base(target, plotDefinitionKey, pageObjectKey, commands)
		{
			// These are set after the base constructor has run, so they replace any tooltip texts
			// it assigned.
			TooltipDisabled = "Add point labels";
			TooltipEnabled = "Remove point labels";
		}
	}
}
