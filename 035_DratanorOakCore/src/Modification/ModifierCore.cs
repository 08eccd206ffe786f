/*
 * Holds what every modifier shares: key, active domains, include and exclude filters, visibility
 * and name. Instances are immutable, and each With method copies all the other members.
 * GetCoreSelector turns the filters into a selector, and GetSelector adds the domain check on top;
 * GaugeModifier uses GetSelector to pick its nodes.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// What every modifier has: its key, the domains it acts on, the filters that include and exclude
/// nodes, whether it is on, and its name.
/// </summary>
public sealed class ModifierCore : IDataEquatable<ModifierCore>
{
    private ModifierCore(
        ModifierKey key,
        FilterDomain activeDomains,
        ImmutableArray<IFilter> include,
        ImmutableArray<IFilter> exclude,
        bool visible,
        ModableValue<string, NameSettingMode> name)
    {
        Key = key;
        ActiveDomains = activeDomains;
        // Default arrays become Empty, so both filter lists can always be enumerated and measured.
        Include = include.IsDefault ? ImmutableArray<IFilter>.Empty : include;
        Exclude = exclude.IsDefault ? ImmutableArray<IFilter>.Empty : exclude;
        Visible = visible;
        // Name is required; the other members are value types or are normalized above.
        Name = name ?? throw new ArgumentNullException(nameof(name));
    }

    /// <summary>
    /// The core of a default modifier: empty key, no domain, no filters.
    /// </summary>
    public static ModifierCore Create() => Create(ModifierKey.Empty, FilterDomain.None);

    public static ModifierCore Create(ModifierKey key, FilterDomain activeDomains) =>
        Create(key, activeDomains, ImmutableArray<IFilter>.Empty, ImmutableArray<IFilter>.Empty);

    /// <summary>
    /// New cores start visible, with an automatic, empty name.
    /// </summary>
    public static ModifierCore Create(ModifierKey key, FilterDomain activeDomains, ImmutableArray<IFilter> include, ImmutableArray<IFilter> exclude) =>
        new(key, activeDomains, include, exclude, true, ModableValue<string, NameSettingMode>.Create(string.Empty, NameSettingMode.Automatic));

    public FilterDomain ActiveDomains { get; }

    public ImmutableArray<IFilter> Exclude { get; }

    public ImmutableArray<IFilter> Include { get; }

    public ModifierKey Key { get; }

    public ModableValue<string, NameSettingMode> Name { get; }

    public bool Visible { get; }

    /// <summary>
    /// The nodes the filters pick, whatever their domain.
    /// </summary>
    public ISyntaxNodeSelector GetCoreSelector() =>
        Filter.CombineToSelectors(Include.ToFunctionalList(), Exclude.ToFunctionalList());

    /// <summary>
    /// The nodes the modifier acts on: those the filters pick within its active domains.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() =>
        new AllSelector(new FilterDomainSelector(ActiveDomains), GetCoreSelector());

    public bool IsDataEqual(ModifierCore? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // The cheap comparisons run first, then Name by data, then both filter lists in order.
        return other is not null
            && Key == other.Key
            && ActiveDomains == other.ActiveDomains
            && Visible == other.Visible
            && Name.IsDataEqual(other.Name)
            && AreDataEqual(Include, other.Include)
            && AreDataEqual(Exclude, other.Exclude);
    }

    /// <summary>
    /// The same filters in another order count as different: [f1, f2] against [f2, f1] compares f1
    /// with f2 first and fails.
    /// </summary>
    private static bool AreDataEqual(ImmutableArray<IFilter> x, ImmutableArray<IFilter> y) =>
        x.Length == y.Length && x.Zip(y).All(static p => p.First.IsDataEqual(p.Second));

    public ModifierCore WithActiveDomains(FilterDomain activeDomains) => new(Key, activeDomains, Include, Exclude, Visible, Name);

    public ModifierCore WithExclude(ImmutableArray<IFilter> exclude) => new(Key, ActiveDomains, Include, exclude, Visible, Name);

    public ModifierCore WithInclude(ImmutableArray<IFilter> include) => new(Key, ActiveDomains, include, Exclude, Visible, Name);

    public ModifierCore WithKey(ModifierKey key) => new(key, ActiveDomains, Include, Exclude, Visible, Name);

    public ModifierCore WithName(ModableValue<string, NameSettingMode> name) => new(Key, ActiveDomains, Include, Exclude, Visible, name);

    /// <summary>
    /// Only Visible changes; the key, domains, filters and name are shared with the original.
    /// </summary>
    public ModifierCore WithVisible(bool visible) => new(Key, ActiveDomains, Include, Exclude, visible, Name);

    public sealed class Serializer : CompositeSerializer<ModifierCore>
    {
        protected override void Configure()
        {
            // Ids 0 to 5 fix the stored order of the six members, which follows the constructor.
            SkipConstructor = true;
            RegisterMember<ModifierKey>(0, nameof(Key));
            RegisterMember<FilterDomain>(1, nameof(ActiveDomains));
            RegisterMember<ImmutableArray<IFilter>>(2, nameof(Include));
            RegisterMember<ImmutableArray<IFilter>>(3, nameof(Exclude));
            RegisterMember<bool>(4, nameof(Visible));
            RegisterMember<ModableValue<string, NameSettingMode>>(5, nameof(Name));
        }
    }
}
