namespace Dratanor.Oak.Core.Modification;

using Dratanor.Dynamic.Settings;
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

    /// <summary>
    /// Returns the modifier with the filters added to those that exclude targets from it.
    /// </summary>
    public static TModifier Exclude<TModifier>(this TModifier modifier, params IEnumerable<IFilter> filters)
        where TModifier : IModifier
    {
        return (TModifier)modifier.WithModifierCore(modifier.ModifierCore.WithExclude(modifier.ModifierCore.Exclude.AddRange(filters)));
    }

    public static ModifierKey GetKey(this IModifier modifier) => modifier.ModifierCore.Key;

    /// <summary>
    /// The name of the modifier's type (e.g. "IconModifier"), as the metrics record it.
    /// </summary>
    public static string TypeName(this IModifier modifier) => modifier.GetType().Name;

    /// <summary>
    /// Returns the modifier with its core carrying the given name; the modifier itself is left as it is.
    /// </summary>
    public static TModifier WithName<TModifier>(this TModifier modifier, ModableValue<string, NameSettingMode> name)
        where TModifier : IModifier
    {
        return (TModifier)modifier.WithModifierCore(modifier.ModifierCore.WithName(name));
    }

    /// <summary>
    /// Returns the modifier with the given core (its key, filters and domains).
    /// </summary>
    public static TModifier WithCore<TModifier>(this TModifier modifier, ModifierCore modifierCore)
        where TModifier : IModifier
    {
        return (TModifier)modifier.WithModifierCore(modifierCore);
    }

    /// <summary>
    /// Returns the modifier with the filters added to those that pick its targets.
    /// </summary>
    public static TModifier Include<TModifier>(this TModifier modifier, params IEnumerable<IFilter> filters)
        where TModifier : IModifier
    {
        return (TModifier)modifier.WithModifierCore(modifier.ModifierCore.WithInclude(modifier.ModifierCore.Include.AddRange(filters)));
    }
}
