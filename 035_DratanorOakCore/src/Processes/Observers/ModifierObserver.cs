/*
 * Maps a stream of modifier values for one modifier key into results or notification lists for one
 * page object. Both public methods read the result inspector's ObserveModifier stream and pass
 * each emitted modifier through a private helper. That helper looks up the page object's
 * modifiable result each time a value arrives. If the modifier or the page result is missing, it
 * yields null or an empty list.
 */
#region Using Directives

using System.Collections.Immutable;
using System.Reactive.Linq;

using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Services;

#endregion

namespace Dratanor.Oak.Core.Processes.Observers;

public class ModifierObserver : IModifierObserver
{
    private readonly IResultInspector _resultInspector;
    private readonly IModifierNameResolver _modifierNameResolver;

    public ModifierObserver(IResultInspector resultInspector, IModifierNameResolver modifierNameResolver)
    {
        _resultInspector = resultInspector;
        _modifierNameResolver = modifierNameResolver;
    }

    /// <summary>
    /// Returns an empty list rather than null, so subscribers to GetNotifications always get a
    /// list, even when no notifications can be built.
    /// </summary>
    private FunctionalList<IPageObjectModifierNotification> GetNotificationResult(PageObjectKey pageObjectKey, IModifier modifier)
    {
        if (modifier is null)
        {
            return FunctionalList.Create(ImmutableArray<IPageObjectModifierNotification>.Empty);
        }

        var pageObjectResult = _resultInspector.FindPageObjectResult<IModifiablePageObjectResult>(pageObjectKey);

        if (pageObjectResult is null)
        {
            return FunctionalList.Create(ImmutableArray<IPageObjectModifierNotification>.Empty);
        }

        return ModifierResults.CreateNotifications(_modifierNameResolver, pageObjectResult, modifier);
    }

    /// <summary>
    /// Works like GetNotificationResult with the same two guards, but signals a missing modifier or
    /// page result with null instead of an empty list.
    /// </summary>
    private IModifierResult? GetResult(PageObjectKey pageObjectKey, IModifier modifier)
    {
        if (modifier is null)
        {
            return null;
        }

        var pageObjectResult = _resultInspector.FindPageObjectResult<IModifiablePageObjectResult>(pageObjectKey);

        if (pageObjectResult is null)
        {
            return null;
        }

        return ModifierResult.Create(_modifierNameResolver, pageObjectResult, modifier);
    }

    /// <summary>
    /// Select maps values one to one, so a null modifier produces a null result and is not filtered
    /// out.
    /// </summary>
    public IObservable<IModifierResult?> GetModifierResult(PageObjectKey pageObjectKey, ModifierKey modifierKey)
    {
        return _resultInspector.ObserveModifier(modifierKey)
                               .Select(x => GetResult(pageObjectKey, x));
    }

    /// <summary>
    /// The record keeps the emitted modifier unchanged, so its Modifier can be null while its list
    /// is empty.
    /// </summary>
    public IObservable<ModifierNotificationResult> GetNotifications(PageObjectKey pageObjectKey, ModifierKey modifierKey)
    {
        return _resultInspector.ObserveModifier(modifierKey)
                               .Select(x => new ModifierNotificationResult(x, GetNotificationResult(pageObjectKey, x)));
    }
}
