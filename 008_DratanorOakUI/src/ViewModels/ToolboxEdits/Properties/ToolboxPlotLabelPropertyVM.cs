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
/// A label toggle of one plot, of the plot's kind, kept in step with the chart's results: the base of the segment and
/// total label properties of the chart toolbox.
/// </summary>
public abstract class ToolboxPlotLabelPropertyVM<TToggle> : ViewModelBase, IDisposable
	where TToggle : FloaterToggleVM
{
	private readonly IPlotDefinitionInspector _plotDefinitionInspector;
	private readonly IResultInspector _resultInspector;
	private readonly SerialDisposable _subscription = new();

	protected ToolboxPlotLabelPropertyVM(IResultInspector resultInspector, IPlotDefinitionInspector plotDefinitionInspector, IStatefulCommandHandlerContainer commands)
	{
		_resultInspector = resultInspector;
		_plotDefinitionInspector = plotDefinitionInspector;
		Commands = commands;
	}

	protected IStatefulCommandHandlerContainer Commands { get; }

	public TToggle Toggle { get; private set; }

	/// <summary>
	/// The toggles take their labels from the label target alone; the marker target is not read.
	/// </summary>
	public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target, IStaticCustomizationTarget markerTarget)
	{
		Toggle = CreateToggle(_plotDefinitionInspector.ResolvePlotType(plotDefinitionKey), target, plotDefinitionKey, pageObjectKey);
		_subscription.Disposable = _resultInspector.ObservePageObjectResult(pageObjectKey)
			.Subscribe(_ => Toggle.Update(_resultInspector.Pipeline.LastResult));
		OnPropertyChanged(nameof(Toggle));
	}

	protected abstract TToggle CreateToggle(PlotType? plotType, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey);

	public void Dispose()
	{
		_subscription.Dispose();
	}
}
