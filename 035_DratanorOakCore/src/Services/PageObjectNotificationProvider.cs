/*
 * Builds, for each page object, one live list of notifications. It merges four sources:
 * data-service notifications, processing warnings, errors from the render result, and suggestions
 * for logo modifiers. Three of the sources start with an empty list, so the combined stream is not
 * held back by them. The processing source has no such start, so nothing is emitted until the page
 * object result first arrives. Every combined emission is flattened, de-duplicated and sorted by
 * severity. The logo source re-subscribes to suggestion streams whenever the page object's set of
 * logo modifiers changes.
 */
using System.Collections.Immutable;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Services;

public sealed class PageObjectNotificationProvider : IPageObjectNotificationProvider
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private readonly IDataServiceNotificationProvider _dataServiceNotificationProvider;
    private readonly ILogoResolver _logoResolver;
    private readonly IResultInspector _resultInspector;

    public PageObjectNotificationProvider(IResultInspector resultInspector,
        IStatefulCommandHandlerContainer commands,
        IDataServiceNotificationProvider dataServiceNotificationProvider,
        ILogoResolver logoResolver)
    {
        _commands = commands;
        _dataServiceNotificationProvider = dataServiceNotificationProvider;
        _logoResolver = logoResolver;
        _resultInspector = resultInspector;
    }

    /// <summary>
    /// Collects the keys of all LogoModifier instances in the page object's flattened modifier
    /// tree. If the page object is not an IModifiablePageObject, the result is an empty list.
    /// </summary>
    private ImmutableList<ModifierKey> ModifierKeysForLogoModifiers(IPageObjectResult pageObjectResult)
    {
        var modifiers = pageObjectResult
            .PageObject
            .As<IModifiablePageObject>()
            .PipeMaybe(p => p.Modifiers.Flatten());

        var keys = modifiers
            .GetValueOrDefault(Enumerable.Empty<IModifier>())
            .OfType<LogoModifier>()
            .Select(x => x.ModifierCore.Key)
            .ToImmutableList();

        return keys;
    }

    /// <summary>
    /// Emits one UpdateLogosPageObjectNotification per logo modifier that still has unapplied
    /// suggestions. For example, with two logo modifiers where only one has pending entries, the
    /// list has one notification.
    /// </summary>
    private IObservable<ImmutableList<IPageObjectNotification>> NotificationsForLogo(PageObjectKey pageObjectKey)
    {
        // Switch drops the suggestion subscriptions for an older set of modifier keys as soon as a
        // new result arrives. DefaultIfEmpty yields an empty list when the combined sequence ends
        // without a value. StartWith gives an immediate empty list before any result is seen.
        return
            _resultInspector
                .ObservePageObjectResult(pageObjectKey)
                .ExceptNulls()
                .Select(result => result.Pipe(ModifierKeysForLogoModifiers))
                .Select(modifierKeys =>
                    modifierKeys.Select(SuggestionsForModifier)
                        .CombineLatest()
                        .DefaultIfEmpty(new List<(ModifierKey modifierKey, ImmutableArray<ModifierLogoEntry> suggestions)>()))
                .Switch()
                .StartWith(new List<(ModifierKey modifierKey, ImmutableArray<ModifierLogoEntry> suggestions)>())
                .Select(x => x
                    .Where(m => m.suggestions.Length > 0)
                    .Select(m => new UpdateLogosPageObjectNotification(_commands,
                        m.modifierKey,
                        m.suggestions))
                    .ToImmutableList<IPageObjectNotification>());
    }

    /// <summary>
    /// A null page object result maps to an empty list, which clears earlier warnings. This source
    /// has no StartWith, so it gates the first combined emission.
    /// </summary>
    private IObservable<ImmutableList<IPageObjectNotification>> NotificationsFromProcessing(
        PageObjectKey pageObjectKey)
    {
        return _resultInspector
            .ObservePageObjectResult(pageObjectKey)
            .Select(x => x?.Warnings ?? ImmutableList<IPageObjectNotification>.Empty);
    }

    private IObservable<ImmutableList<IPageObjectNotification>> NotificationsFromRender(
        PageObjectKey pageObjectKey)
    {
        return _resultInspector
            .ObserveRenderResult(pageObjectKey)
            .ExceptNulls()
            .Select(x => RenderNotifications(x))
            .StartWith(ImmutableList<IPageObjectNotification>.Empty);
    }

    /// <summary>
    /// Uses MaybeExclusive on the child results. Notifications are returned only when that child's
    /// element is a PageObjectErrorElement; in any other case the list is empty.
    /// </summary>
    private static ImmutableList<IPageObjectNotification> RenderNotifications(
        Dratanor.Elements.Results.RenderResult renderResult)
    {
        var notifications = renderResult
            .ChildResults
            .MaybeExclusive()
            .PipeMaybe(x => x.Element)
            .As<PageObjectErrorElement>()
            .PipeMaybe(x => x.Notifications);

        return notifications.GetValueOrDefault(ImmutableList<IPageObjectNotification>.Empty);
    }

    /// <summary>
    /// Pairs each suggestion snapshot with its modifier key and keeps only entries whose applied
    /// flag is false.
    /// </summary>
    private IObservable<(ModifierKey modifierKey, ImmutableArray<ModifierLogoEntry>
        suggestions)>
        SuggestionsForModifier(ModifierKey modifierKey)
    {
        return _logoResolver.ObserveSuggestions(modifierKey).Select(x => (modifierKey, x
            .Where(l => !l.applied)
            .ToImmutableArray()));
    }

    public IObservable<ImmutableList<IPageObjectNotification>> Notifications(
        PageObjectKey pageObjectKey)
    {
        var observables = new[]
        {
            _dataServiceNotificationProvider
                .GetNotifications(pageObjectKey)
                .StartWith(ImmutableList<IPageObjectNotification>.Empty),
            NotificationsFromProcessing(pageObjectKey),
            NotificationsFromRender(pageObjectKey),
            NotificationsForLogo(pageObjectKey)
        };

        // Distinct removes notifications that more than one source reports. OrderByDescending
        // places the highest Severity first.
        Func<IList<ImmutableList<IPageObjectNotification>>, ImmutableList<IPageObjectNotification>>
            resultsSelector =
                x => x.SelectMany(l => l)
                    .Distinct()
                    .OrderByDescending(n => n.Severity)
                    .ToImmutableList();

        // CombineLatest emits only after each of the four sources has produced a value. After
        // that, it re-runs the selector on every change from any source.
        var observable = observables.CombineLatest(resultsSelector);
        return observable;
    }
}
