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
/// The segment labels toggle of one plot, of the plot's kind (point labels on lines and areas), kept in step with the
/// chart's results.
/// </summary>
public sealed class ToolboxSeriesSegmentLabelPropertyVM : ViewModelBase, IToolboxSeriesSegmentLabelPropertyVM
{
	private readonly IStatefulCommandHandlerContainer _commands;
	private readonly IPlotDefinitionInspector _plotDefinitionInspector;
	private readonly IResultInspector _resultInspector;
	private readonly SerialDisposable _subscription = new();

	public ToolboxSeriesSegmentLabelPropertyVM(IResultInspector resultInspector, IPlotDefinitionInspector plotDefinitionInspector, IStatefulCommandHandlerContainer commands)
	{
		_resultInspector = resultInspector;
		_plotDefinitionInspector = plotDefinitionInspector;
		_commands = commands;
	}

	public SeriesSegmentLabelToggleVM Toggle { get; private set; }

	/// <summary>
	/// The toggles take the labels from the label target alone; the marker target is not read.
	/// </summary>
	public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target, IStaticCustomizationTarget markerTarget)
	{
		Toggle = _plotDefinitionInspector.ResolvePlotType(plotDefinitionKey) switch
		{
			PlotType.LinePlot or PlotType.LinePlotVertical or PlotType.LinePlotIndexed or PlotType.LinePlotWithConfidence
				=> new LineSeriesSegmentLabelToggleVM(target, plotDefinitionKey, pageObjectKey, _commands),
			PlotType.StackedArea or PlotType.StackedAreaVertical or PlotType.Stacked100Area or PlotType.Stacked100AreaVertical
				=> new AreaSeriesLabelToggleVM(target, plotDefinitionKey, pageObjectKey, _commands),
			PlotType.ClusteredColumn or PlotType.ClusteredBar or PlotType.ClusteredColumnWithLine or PlotType.ClusteredBarWithLine
				=> new ClusteredBarSeriesSegmentLabelToggleVM(target, plotDefinitionKey, pageObjectKey, _commands),
			_ => new BarSeriesSegmentLabelToggleVM(target, plotDefinitionKey, pageObjectKey, _commands),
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
