/*
 * Publishes whether the window currently has an active page. It re-reads the window's active page
 * key on subscription and on each page-change event, and passes a value on only when that answer
 * flips.
 */
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class HasActivePageEvaluator : IHasActivePageEvaluator
{
    private readonly IWindow _window;

    public HasActivePageEvaluator(IWindow window) => _window = window;

    /// <summary>
    /// StartWith supplies the value at subscription, before any event arrives. The event argument
    /// is dropped and ActivePageKey is read again, so the result follows the window's current key.
    /// </summary>
    public IObservable<bool> CanExecute
        => EventObservable.From<IWindow, DataEventArgs<PageKey?>>(_window.ActivePageChanged)
            .Select(_ => Unit.Default)
            .StartWith([Unit.Default])
            .Select(_ => _window.ActivePageKey)
            .Select(x => x is not null)
            .DistinctUntilChanged();
}
