/*
 * Bundles a modifier with the page object result it acted on and the warnings tied to it. Create
 * builds those warnings from the result through ModifierResults.CreateNotifications, then calls
 * the constructor, which stores all three as given.
 */
using Dratanor.Foundation;

using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.Processes.Observers;

public sealed class ModifierResult : IModifierResult
{
  /// <summary>
  /// Use this rather than the constructor when the warnings should come from the result instead of
  /// from the caller.
  /// </summary>
  public static ModifierResult Create(IModifierNameResolver modifierNameResolverService, IModifiablePageObjectResult modifiablePageObjectResult, IModifier modifier)
  {
    var warnings = ModifierResults.CreateNotifications(
      modifierNameResolverService: modifierNameResolverService,
      modifiablePageObjectResult: modifiablePageObjectResult,
      modifier: modifier
    );

    return new(modifiablePageObjectResult, modifier, warnings);
  }

  public ModifierResult(IModifiablePageObjectResult pageObjectResult, IModifier modifier, FunctionalList<IPageObjectModifierNotification> warnings)
  {
    PageObjectResult = pageObjectResult;
    Modifier = modifier;
    Warnings = warnings;
  }

  public IModifier Modifier { get; }

  public IModifiablePageObjectResult PageObjectResult { get; }

  public FunctionalList<IPageObjectModifierNotification> Warnings { get; }
}
