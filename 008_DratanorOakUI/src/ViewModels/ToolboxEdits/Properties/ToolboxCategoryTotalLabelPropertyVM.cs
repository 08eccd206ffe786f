/*
 * Provides the total labels toggle for one plot and builds it according to the plot type. Stacked
 * area plots, including 100% stacked and vertical variants, get an area toggle. Every other type
 * gets a bar toggle, and so does a null type. The base class supplies Commands and keeps the
 * toggle matched to the chart's results.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

/// <summary>
/// The total labels toggle of one plot, of the plot's kind, kept in step with the chart's results.
/// </summary>
public sealed class ToolboxCategoryTotalLabelPropertyVM : ToolboxPlotLabelPropertyVM<CategoryTotalLabelToggleVM>, IToolboxCategoryTotalLabelPropertyVM
{
	public ToolboxCategoryTotalLabelPropertyVM(IResultInspector resultInspector, IPlotDefinitionInspector plotDefinitionInspector, IStatefulCommandHandlerContainer commands)
		: base(resultInspector, plotDefinitionInspector, commands)
	{
	}

	/// <summary>
	/// Only the four stacked area types are routed to the area toggle; a new area-like plot type
	/// would fall through to the bar toggle unless it is added here.
	/// </summary>
	protected override CategoryTotalLabelToggleVM CreateToggle(PlotType? plotType, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey) => plotType switch
	{
		PlotType.StackedArea or PlotType.StackedAreaVertical or PlotType.Stacked100Area or PlotType.Stacked100AreaVertical
			=> new AreaCategoryTotalLabelToggleVM(target, plotDefinitionKey, pageObjectKey, Commands),
		_ => new BarCategoryTotalLabelToggleVM(target, plotDefinitionKey, pageObjectKey, Commands),
	};
}
