/*
 * Depth-first key search over a modifier tree, where ModifierGroup entries hold nested modifier
 * arrays. Each entry's own key is checked before its group's children, and the first match ends
 * the search, so when keys repeat, array order decides which modifier is found.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Collections.Extensions
{
    public static class ImmutableArrayExtensions
    {
        public static bool ContainsKey(this ImmutableArray<IModifier> modifiers, ModifierKey key)
        {
            foreach (var group in modifiers)
            {
                if (group.ModifierCore.Key.Equals(key))
                {
                    return true;
                }

                if (group is ModifierGroup subGroup)
                {
                    // Only a hit returns; a miss inside the subgroup lets the loop go on to the
                    // next sibling.
                    if (ContainsKey(subGroup.Modifiers, key))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public static bool TryGetModifierByKey(
            this ImmutableArray<IModifier> modifiers, 
            ModifierKey key, 
            out IModifier? old)
        {
            foreach (var mod in modifiers)
            {
                if (mod.ModifierCore.Key.Equals(key))
                {
                    old = mod;
                    return true;
                }

                if (mod is ModifierGroup group)
                {
                    // Return this call because if the subgroup has the modifier then it is true, but if not we continue the loop
                    if (TryGetModifierByKey(group.Modifiers, key, out old))
                    {
                        return true;
                    }
                }
            }
            
            // The out value is null on every miss, including an empty array or groups with no
            // matching descendant.
            old = null;
            return false;
        }
    }
}
