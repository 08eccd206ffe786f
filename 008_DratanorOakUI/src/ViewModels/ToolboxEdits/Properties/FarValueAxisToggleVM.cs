/*
 * Drives a floater toggle that shows or hides the value axis on the far side of a plot: the right
 * axis for horizontal charts and the top axis for any other direction. Set records the page object
 * and plot definition, then subscribes through the base class. Each result runs UpdateState, which
 * picks the far position, caches the matching axis key and reports whether that axis is visible.
 * When State is changed, the base class calls ExecuteEnabled or ExecuteDisabled, and these bake a
 * show or hide command from the cached keys.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Extensions;
using Dratanor.Oak.UI.Services;
using System.Linq;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;
using IPlotPageObjectResult = Dratanor.Oak.Core.Processes.IPlotPageObjectResult;

public sealed class FarValueAxisToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands) : FloaterToggleVM<IPlotPageObjectResult>(resultInspector), IInjectableViewModel
{
	private readonly IStatefulCommandHandlerContainer _commands = commands;

	private PageObjectKey? _pageObjectKey;
	private PlotDefinitionKey? _plotDefinitionKey;
	private Position? _position;
	private bool _useHorizontalIcon;
	private ValueAxisKey? _valueAxisKey;

	public bool UseHorizontalIcon
	{
		get { return _useHorizontalIcon; }
		set { SetAndNotifyPropertyChanged(ref _useHorizontalIcon, value); }
	}

	protected override void ExecuteDisabled()
	{
		if (_plotDefinitionKey is null || _valueAxisKey is null || _pageObjectKey is null) return;

		// Hiding needs an existing axis. It is skipped when UpdateState found no axis at the far
		// position and cleared _valueAxisKey.
		_commands.Bake(
			new HideValueAxisCommand(
				ValueAxisKey: _valueAxisKey!.Value,
				PlotDefinitionKey: _plotDefinitionKey!.Value,
				PageObjectKey: _pageObjectKey.Value))
			.Execute();
	}

	protected override void ExecuteEnabled()
	{
		if (_plotDefinitionKey is null || _pageObjectKey is null || _position is null) return;

		// Showing does not require _valueAxisKey. When no axis exists at the far position, the
		// command gets a null key together with the position.
		_commands.Bake(
			new ShowValueAxisWithPositionCommand(
				ValueAxisKey: _valueAxisKey,
				Position: _position!.Value,
				PlotDefinitionKey: _plotDefinitionKey!.Value,
				PageObjectKey: _pageObjectKey.Value))
			.Execute();
	}

	public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
	{
		_pageObjectKey = pageObjectKey;
		_plotDefinitionKey = plotDefinitionKey;
		Set(pageObjectKey);
	}

	protected override bool? UpdateState(IPlotPageObjectResult plotPageObjectResult)
	{
		var plotDefinition = plotPageObjectResult.PlotDefinitions.FirstOrDefault(x => x.PlotDefinitionKey == _plotDefinitionKey);

		// A result that lacks this plot definition yields null, the value the base class reserves
		// for mixed states.
		if (plotDefinition is null) return null;

		UseHorizontalIcon = plotDefinition.PlotDefinition.ChartDirection == ChartDirection.Horizontal;
		// For example, a horizontal chart gives Position.Right and the right-axis tooltips, while
		// any other direction gives Position.Top.
		_position = UseHorizontalIcon ? Position.Right : Position.Top;

		var valueAxisSettings = plotDefinition.PlotDefinition.ValueAxisSettings.Where(x => x.Position == _position).FirstOrDefault();

		TooltipDisabled = UseHorizontalIcon ? "Show right axis" : "Show top axis";
		TooltipEnabled = UseHorizontalIcon ? "Hide right axis" : "Hide top axis";

		if (valueAxisSettings is not null)
		{
			_valueAxisKey = valueAxisSettings.Key;

			return plotPageObjectResult.Package.IsValueAxisVisible(valueAxisSettings.Key);
		}
		else
		{
			_valueAxisKey = null;

			return false;
		}
	}
}
