namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using System;
using System.Reactive.Disposables;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

/// <summary>
/// The total labels toggle of one plot, of the plot's kind, kept in step with the chart's results.
/// </summary>
public sealed class ToolboxCategoryTotalLabelPropertyVM : ViewModelBase, IToolboxCategoryTotalLabelPropertyVM
{
	private readonly IStatefulCommandHandlerContainer _commands;
	private readonly IPlotDefinitionInspector _plotDefinitionInspector;
	private readonly IResultInspector _resultInspector;
	private readonly SerialDisposable _subscription = new();

	public ToolboxCategoryTotalLabelPropertyVM(IResultInspector resultInspector, IPlotDefinitionInspector plotDefinitionInspector, IStatefulCommandHandlerContainer commands)
	{
		_resultInspector = resultInspector;
		_plotDefinitionInspector = plotDefinitionInspector;
		_commands = commands;
	}

	public CategoryTotalLabelToggleVM Toggle { get; private set; }

	/// <summary>
	/// The toggles take the categories from the label target alone; the marker target is not read.
	/// </summary>
	public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target, IStaticCustomizationTarget markerTarget)
	{
		Toggle = _plotDefinitionInspector.ResolvePlotType(plotDefinitionKey) switch
		{
			PlotType.StackedArea or PlotType.StackedAreaVertical or PlotType.Stacked100Area or PlotType.Stacked100AreaVertical
				=> new AreaCategoryTotalLabelToggleVM(target, plotDefinitionKey, pageObjectKey, _commands),
			_ => new BarCategoryTotalLabelToggleVM(target, plotDefinitionKey, pageObjectKey, _commands),
		};
		_subscription.Disposable = _resultInspector.ObservePageObjectResult(pageObjectKey)
			.Subscribe(_ => Toggle.Update(_resultInspector.Pipeline.LastResult));
		OnPropertyChanged(nameof(Toggle));
	}

	public void Dispose()
	{
		_subscription.Dispose();
	}
}
