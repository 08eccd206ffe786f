using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	/// <summary>
	/// Toggles the point labels of a line (the Default-type series labels), either for one series
	/// or for every series.
	/// </summary>
	public sealed class AllLineSeriesLabelsToggleVM : AllLabelOfTypeToggleVM
	{
		/// <summary>
		/// A null series key means the toggle covers all series of the plot.
		/// </summary>
		public static AllLineSeriesLabelsToggleVM Create(
			PlotDefinitionKey plotDefinitionKey,
			PageObjectKey pageObjectKey,
			IStatefulCommandHandlerContainer commands
		)
		{
			return new AllLineSeriesLabelsToggleVM(null, plotDefinitionKey, pageObjectKey, commands);
		}

		/// <summary>
		/// Takes the series key from the customization target through the base FromTarget helper.
		/// </summary>
		public static AllLineSeriesLabelsToggleVM FromTarget(
				IStaticCustomizationTarget target,
				PlotDefinitionKey plotDefinitionKey,
				PageObjectKey pageObjectKey,
				IStatefulCommandHandlerContainer commands)
		{
			return new AllLineSeriesLabelsToggleVM(FromTarget(target), plotDefinitionKey, pageObjectKey, commands);
		}

		/// <summary>
		/// Fixes the label type to Default. Callers choose only the series scope.
		/// </summary>
		public AllLineSeriesLabelsToggleVM(
				SeriesKey? seriesKey,
				PlotDefinitionKey plotDefinitionKey,
				PageObjectKey pageObjectKey,
				IStatefulCommandHandlerContainer commands)
			: base(seriesKey, SeriesLabelType.Default, plotDefinitionKey, pageObjectKey, commands)
		{
			TooltipDisabled = "Add point labels";
			TooltipEnabled = "Remove point labels";
		}
	}
}
