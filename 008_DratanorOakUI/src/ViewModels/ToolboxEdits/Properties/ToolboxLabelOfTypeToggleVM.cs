/*
 * Shows or hides the series labels of one type on a plot. Set stores the plot key, turns the given
 * target into a label target of that type and then binds to the page object. The state is whether
 * the page object's package holds any label matching that target, and a click sends a label
 * visibility command for the same target and plot.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Linq;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

/// <summary>
/// The toolbox's toggle of the labels of one type, as <see cref="AllLabelOfTypeToggleVM"/> does it, made by the view
/// model factory: the labels of the series the target names, or of every series of the plot; on while such a label
/// exists.
/// </summary>
public abstract class ToolboxLabelOfTypeToggleVM : FloaterToggleVM<IModifiablePageObjectResult>, IAllLabelOfTypeToggleVM
{
	private readonly IStatefulCommandHandlerContainer _commands;
	private readonly SeriesLabelType _type;
	private PlotDefinitionKey? _plotDefinitionKey;
	private IStaticCustomizationTarget _labelTarget;

	protected ToolboxLabelOfTypeToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands, SeriesLabelType type)
		: base(resultInspector)
	{
		_commands = commands;
		_type = type;
	}

	/// <summary>
	/// A series or series-label target narrows to that series' labels of this type. Any other
	/// target covers the labels of this type on every series.
	/// </summary>
	public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
	{
		_plotDefinitionKey = plotDefinitionKey;
		_labelTarget = target switch
		{
			SeriesCustomizationTarget series => new SeriesLabelCustomizationTarget(series.SeriesKey, _type),
			SeriesLabelCustomizationTarget seriesLabel => new SeriesLabelCustomizationTarget(seriesLabel.SeriesKey, _type),
			_ => new SeriesLabelOfTypeCustomizationTarget(_type),
		};

		// The key and target are stored before binding, so later state reads and clicks find them.
		Set(pageObjectKey);
	}

	protected override void ExecuteDisabled() => SetVisibility(false);

	protected override void ExecuteEnabled() => SetVisibility(true);

	protected override bool? UpdateState(IModifiablePageObjectResult pageObjectResult)
	{
		// Before Set supplies a target, the state is unknown (null) rather than off.
		if (_labelTarget is null) return null;

		return pageObjectResult.Package.FindBySelector(_labelTarget.GetSelector()).Any();
	}

	private void SetVisibility(bool visible)
	{
		// Without a plot key from Set, a click sends no command.
		if (_plotDefinitionKey is null) return;

		_commands.Bake(new SetLabelVisibilityCommand(visible, _labelTarget, _plotDefinitionKey.Value)).Execute();
	}
}
