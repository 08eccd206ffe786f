/*
 * Selects the warnings in a page object result that apply to one modifier. Warnings keyed to the
 * modifier itself are kept as they are. When the modifier is a group, warnings from its members
 * also become one new summary warning per direct member, which FindModifier locates.
 */
using Dratanor.Foundation;

using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Services;

using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.Observers;

public static class ModifierResults
{
  public static FunctionalList<IPageObjectModifierNotification> CreateNotifications(IModifierNameResolver modifierNameResolverService, IModifiablePageObjectResult modifiablePageObjectResult, IModifier modifier)
  {
    var notifications =
      Enumerable.Empty<IPageObjectModifierNotification>();

    if (modifier is ModifierGroup group)
    {
      // Folds the warnings into a dictionary keyed by the direct member that holds each warning's
      // key. Several warnings under one member give a single summary, and a warning that matches
      // no member adds nothing.
      notifications =
        modifiablePageObjectResult.Warnings.OfType<IPageObjectModifierNotification>().
          Aggregate(
            ImmutableDictionary<ModifierKey, IPageObjectModifierNotification>.Empty,
            (ImmutableDictionary<ModifierKey, IPageObjectModifierNotification> d, IPageObjectModifierNotification w) =>
            {
              // For a group G with member group H that contains B, a warning keyed B finds H and
              // adds an entry under H. A second B warning finds H again, but H is already present,
              // so d is returned unchanged.
              return (!d.ContainsKey(w.ModifierKey)) ? AddGroupNotification(d, group, w.ModifierKey) : d;
            },
            d => d.Values
          );
    }

    // Runs for groups and plain modifiers alike. The modifier's own warnings come first, and Union
    // leaves out summaries equal to ones already taken.
    notifications =
      modifiablePageObjectResult.Warnings.OfType<IPageObjectModifierNotification>().
        Where(x => x.ModifierKey == modifier.GetKey()).
        Union(notifications);

    return notifications.ToFunctionalList();

    ImmutableDictionary<ModifierKey, IPageObjectModifierNotification> AddGroupNotification(ImmutableDictionary<ModifierKey, IPageObjectModifierNotification> d, ModifierGroup g, ModifierKey k)
    {
      return FindModifier(g.Modifiers, k).
        Pipe(x => x != null ? ((ModifierKey, IModifier)?)(x.GetKey(), x) : null).
        Pipe(x => x.HasValue && !d.ContainsKey(x.Value.Item1)
          ? d.Add(x.Value.Item1, CreateGroupNotification(x.Value.Item1, x.Value.Item2))
          : d);
    }

    IPageObjectModifierNotification CreateGroupNotification(ModifierKey key, IModifier found)
    {
      return new SimplePageObjectModifierNotification(
        modifierKey: key,
        description: $"Error located in {modifierNameResolverService.ResolveName(found.GetKey())}",
        supportlink: null,
        severity: NotificationSeverity.Warning
      );
    }
  }

  /// <summary>
  /// Checks direct members only. Returns the first non-null member whose key matches, or the first
  /// member group whose GetByKey finds the key, and otherwise null.
  /// </summary>
  internal static IModifier? FindModifier(ImmutableArray<IModifier?> modifiers, ModifierKey modifierKey)
  {
    return modifiers.ExceptNulls().Select(x =>
    {
      if (x.GetKey() == modifierKey)
      {
        return x;
      }
      else if (x is ModifierGroup m && m.GetByKey(modifierKey) != null)
      {
        return x;
      }
      else
      {
        return null;
      }
    }).FirstOrDefault(x => x != null);
  }
}
