/*
 * Matches syntax nodes tied to one modifier, identified by ModifierKey, in one of two ways chosen
 * by AppliesTo. The constructor builds the matching selector immediately, so an unsupported
 * AppliesTo fails at construction. The Serializer registers key 2 only for migration and carries
 * the setting at key 3.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class ModifierFilter : IFilter, ISyntaxFilter
{
    private ModifierFilter(FilterCore filterCore, ModifierKey modifierKey, ContextApplicationSetting appliesTo)
    {
        FilterCore = filterCore;
        ModifierKey = modifierKey;
        AppliesTo = appliesTo;

        _selector = CreateSelector(appliesTo, modifierKey);
    }

    public static ModifierFilter Default { get; } = new ModifierFilter(FilterCore.Default, ModifierKey.Empty, ContextApplicationSetting.SameAs);

    public ContextApplicationSetting AppliesTo { get; }

    public FilterCore FilterCore { get; }

    private ISyntaxNodeSelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.Adjustment;

    public FilterKind Kind => FilterKind.Modifier;

    public ModifierKey ModifierKey { get; }

    public string Name => "Rule";

    /// <summary>
    /// Builds the core from a FilterKey through FilterCore.Create, whereas Default uses
    /// FilterCore.Default.
    /// </summary>
    public static ModifierFilter Create(FilterKey filterKey, ModifierKey modifierKey, ContextApplicationSetting appliesTo)
    {
        return new ModifierFilter(FilterCore.Create(filterKey), modifierKey, appliesTo);
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return _selector ??= CreateSelector(AppliesTo, ModifierKey);
    }

    public bool IsDataEqual(IFilter other)
    {
        // A reference match returns early; otherwise the other filter must be a ModifierFilter
        // whose core, key and setting all match.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not ModifierFilter modifierFilter)
        {
            return false;
        }

        return FilterCore.IsDataEqual(modifierFilter.FilterCore)
               && ModifierKey == modifierFilter.ModifierKey
               && AppliesTo == modifierFilter.AppliesTo;
    }

    public ModifierFilter WithAppliesToSetting(ContextApplicationSetting appliesTo)
    {
        return new ModifierFilter(FilterCore, ModifierKey, appliesTo);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new ModifierFilter(filterCore, ModifierKey, AppliesTo);
    }

    public ModifierFilter WithModifierKey(ModifierKey modifierKey)
    {
        return new ModifierFilter(FilterCore, modifierKey, AppliesTo);
    }

    private static ISyntaxNodeSelector CreateSelector(ContextApplicationSetting appliesTo, ModifierKey modifierKey)
    {
        // SameAs gives a ModifierSelector on the key, and ProducedBy gives a ProducedBySelector
        // over a ModifierContextOwner for the key. Any other value throws NotSupportedException,
        // which also fails the constructor and GetSelector.
        return appliesTo switch
        {
            ContextApplicationSetting.SameAs => new ModifierSelector(modifierKey),
            ContextApplicationSetting.ProducedBy => new ProducedBySelector(new ModifierContextOwner(modifierKey)),
            _ => throw new NotSupportedException($"The value for {nameof(appliesTo)}: {appliesTo} is not supported")
        };
    }

    public sealed class Serializer : CompositeSerializer<ModifierFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<ModifierKey>(1, nameof(ModifierKey));
            // Key 2 is registered only as a migration source, so that Migrate can detect data that
            // contains it.
            RegisterMigration<ContextApplicationSetting>(2);
            RegisterMember<ContextApplicationSetting>(3, nameof(AppliesTo));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // When key 2 is present without key 3, key 3 is set to SameAs whatever key 2 held, so
            // such data loads as SameAs. Data that already has key 3 keeps its value.
            if (message.IsExplicitlySet(2) && !message.IsExplicitlySet(3))
            {
                message.OverwriteValue(3, ContextApplicationSetting.SameAs);
            }
        }
    }
}
