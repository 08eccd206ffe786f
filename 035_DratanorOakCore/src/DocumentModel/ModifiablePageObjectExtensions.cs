/*
 * Searches the modifier tree of a page object. The FindModifier overloads scan the flattened
 * modifiers and return the first match, either by modifier key or by the key of a plot definition
 * the modifier provides, or Empty when nothing matches. FindParentKeys searches depth-first from
 * the top-level modifiers for a group and collects the keys along the path to it.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.DocumentModel
{
    public static class ModifiablePageObjectExtensions
    {
        public static Maybe<IModifier> FindModifier(this IModifiablePageObject self, ModifierKey modifierKey)
        {
            IModifier modifier =
                self.Modifiers.Flatten().FirstOrDefault(x => x.ModifierCore.Key == modifierKey);

            return modifier == null ? Maybe<IModifier>.Empty : new Maybe<IModifier>(modifier);
        }

        public static Maybe<IModifier> FindModifier(this IModifiablePageObject self, PlotDefinitionKey plotKey)
        {
            IModifier modifier =
                self.Modifiers.Flatten().FirstOrDefault(x => x is IPlotDefinitionProvider provider && provider.PlotDefinition.Key == plotKey);

            return modifier == null ? Maybe<IModifier>.Empty : new Maybe<IModifier>(modifier);
        }

        /// <summary>
        /// The result holds the group's own key plus the key of every group that encloses it. For a
        /// group G inside B inside top-level A, the result is {G, B, A}. Only the first path found
        /// counts, and a group that is not found gives an empty set.
        /// </summary>
        public static ImmutableHashSet<ModifierKey> FindParentKeys(this IModifiablePageObject self, ModifierGroup group)
        {
            foreach (var m in self.Modifiers.GetFirstLevel())
            {
                if (FindParentKey(m, group.ModifierCore.Key, out var hashSet))
                    return hashSet.ToImmutableHashSet();
            }

            return ImmutableHashSet<ModifierKey>.Empty;
        }

        /// <summary>
        /// Returns true once the key is found at or below this modifier. On the way back out, each
        /// enclosing group adds its own key, so the set grows from the target upward. Only
        /// ModifierGroup instances are descended into.
        /// </summary>
        private static bool FindParentKey(IModifier modifier, ModifierKey groupKey, out ImmutableHashSet<ModifierKey> keys)
        {
            if (modifier.ModifierCore.Key == groupKey)
            {
                keys = ImmutableHashSet.Create(modifier.ModifierCore.Key);
                return true;
            }

            if (modifier is ModifierGroup group)
            {
                foreach (var parentModifier in group.Modifiers)
                {
                    if (FindParentKey(parentModifier, groupKey, out var parentKeys))
                    {
                        keys = parentKeys.Add(modifier.ModifierCore.Key);
                        return true;
                    }
                }
            }

            keys = ImmutableHashSet<ModifierKey>.Empty;
            return false;
        }

        private static IEnumerable<IModifier> GetModifiersDeep(ImmutableArray<IModifier> modifiers)
        {
            foreach (var modifier in modifiers)
            {
                yield return modifier;

                if (modifier is ModifierGroup group)
                {
                    foreach (var inner in GetModifiersDeep(group.Modifiers))
                    {
                        yield return inner;
                    }
                }
            }
        }
    }
}
