namespace Dratanor.Oak.Core.Modification;

using Dratanor.Oak.Core.Filtering;

public static class ModifierExtensions
{
    /// <summary>
    /// Returns the modifier with its core set to act on the given domains; the modifier itself is
    /// left as it is.
    /// </summary>
    public static TModifier WithActiveDomains<TModifier>(this TModifier modifier, FilterDomain activeDomains)
        where TModifier : IModifier
    {
        return (TModifier)modifier.WithModifierCore(modifier.ModifierCore.WithActiveDomains(activeDomains));
    }
}
