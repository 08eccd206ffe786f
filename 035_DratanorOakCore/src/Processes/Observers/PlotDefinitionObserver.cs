#region Using Directives

using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.NotificationSystem;

#endregion

namespace Dratanor.Oak.Core.Processes.Observers;

/// <summary>
/// Follows one plot definition through the pipeline's results and hands it to the callback, with
/// the page object that holds it and the warnings raised for it, whenever one of them changes; an
/// empty value when the plot definition is gone.
/// </summary>
public sealed class PlotDefinitionObserver : IDisposable
{
    private static readonly IResultInspection s_inspection = new ResultInspection();

    private readonly Action<Maybe<PlotDefinitionObserverResult>> _callback;
    private readonly IPipelineTarget<ProjectResult> _pipeline;
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly IDisposable _subscription;

    public PlotDefinitionObserver(IPipelineTarget<ProjectResult> pipeline, PlotDefinitionKey plotDefinitionKey, Action<Maybe<PlotDefinitionObserverResult>> callback)
    {
        _pipeline = pipeline ?? throw new ArgumentNullException(nameof(pipeline));
        _plotDefinitionKey = plotDefinitionKey;
        _callback = callback ?? throw new ArgumentNullException(nameof(callback));
        LastResult = Find(_pipeline.LastResult);
        _subscription = _pipeline.Select(Find).Subscribe(OnResult);
    }

    public Maybe<PlotDefinitionObserverResult> LastResult { get; private set; }

    /// <summary>
    /// Hands the plot definition in the pipeline's latest result to the callback at once, changed
    /// or not.
    /// </summary>
    public void CallbackWithLastResult()
    {
        LastResult = Find(_pipeline.LastResult);
        _callback(LastResult);
    }

    public void Dispose()
    {
        _subscription.Dispose();
    }

    private Maybe<PlotDefinitionObserverResult> Find(ProjectResult? projectResult)
    {
        var found = projectResult == null ? null : s_inspection.FindPlotDefinition(projectResult, _plotDefinitionKey);
        var pageObjectResult = found == null ? null : s_inspection.FindPageObjectResult(projectResult!, found.PageObjectKey);

        if (found == null || pageObjectResult == null)
        {
            return Maybe<PlotDefinitionObserverResult>.Empty;
        }

        var warnings = pageObjectResult.Warnings
                                       .OfType<IPageObjectPlotDefinitionNotification>()
                                       .Where(x => x.PlotDefinitionKey == _plotDefinitionKey)
                                       .ToImmutableArray();

        return new PlotDefinitionObserverResult(found.PlotDefinition, pageObjectResult, warnings);
    }

    private void OnResult(Maybe<PlotDefinitionObserverResult> result)
    {
        var previous = LastResult;
        LastResult = result;

        if (previous.HasValue == result.HasValue && (!result.HasValue || IsUnchanged(previous.Value, result.Value)))
        {
            return;
        }

        _callback(result);
    }

    private static bool IsUnchanged(PlotDefinitionObserverResult previous, PlotDefinitionObserverResult current)
    {
        return previous.PlotDefinition.IsDataEqual(current.PlotDefinition)
            && previous.Warnings.SequenceEqual(current.Warnings);
    }
}
