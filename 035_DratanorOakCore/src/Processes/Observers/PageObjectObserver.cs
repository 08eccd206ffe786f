#region Using Directives

using System.Reactive.Linq;

using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

#endregion

namespace Dratanor.Oak.Core.Processes.Observers;

/// <summary>
/// Follows one page object through the pipeline's results and hands its result to the callback
/// whenever it changes; an empty value when the page object is gone.
/// </summary>
public sealed class PageObjectObserver : IDisposable
{
    private static readonly IResultInspection s_inspection = new ResultInspection();

    private readonly Action<Maybe<IPageObjectResult>> _callback;
    private readonly IPipelineTarget<ProjectResult> _pipeline;
    private readonly PageObjectKey _pageObjectKey;
    private readonly IDisposable _subscription;

    public PageObjectObserver(IPipelineTarget<ProjectResult> pipeline, PageObjectKey pageObjectKey, Action<Maybe<IPageObjectResult>> callback)
    {
        _pipeline = pipeline ?? throw new ArgumentNullException(nameof(pipeline));
        _pageObjectKey = pageObjectKey;
        _callback = callback ?? throw new ArgumentNullException(nameof(callback));
        LastResult = Find(_pipeline.LastResult);
        _subscription = _pipeline.Select(Find).Subscribe(OnResult);
    }

    /// <summary>
    /// The page object's result in the latest project result the observer has seen.
    /// </summary>
    public Maybe<IPageObjectResult> LastResult { get; private set; }

    /// <summary>
    /// Hands the page object's result in the pipeline's latest result to the callback at once,
    /// changed or not.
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

    private Maybe<IPageObjectResult> Find(ProjectResult? projectResult)
    {
        var result = projectResult == null ? null : s_inspection.FindPageObjectResult(projectResult, _pageObjectKey);
        return result == null ? Maybe<IPageObjectResult>.Empty : new Maybe<IPageObjectResult>(result);
    }

    private void OnResult(Maybe<IPageObjectResult> result)
    {
        var previous = LastResult;
        LastResult = result;

        if (previous.HasValue == result.HasValue && (!result.HasValue || previous.Value.IsDataEqual(result.Value)))
        {
            return;
        }

        _callback(result);
    }
}
