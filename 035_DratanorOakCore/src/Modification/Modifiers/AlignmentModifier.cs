using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Transformers;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Modifier for the text and graphics domains that sets horizontal and vertical alignment.
/// Instances never change; every With method returns this or a new instance.
/// </summary>
public class AlignmentModifier : IModifier, ISyntaxModifier
{
    /// <summary>
    /// Both alignments start as Inherit, so Apply on the default writes no alignment property and
    /// adds no rotation step.
    /// </summary>
    static Lazy<AlignmentModifier> s_default = new(() => new(ModifierCore.Create(), ModableValue<HorizontalAlignment>.Inherit(Dratanor.Elements.Primitives.HorizontalAlignment.Left), ModableValue<VerticalAlignment>.Inherit(Dratanor.Elements.Primitives.VerticalAlignment.Top)));
    public static AlignmentModifier Default => s_default.Value;

    /// <summary>
    /// Private, so instances come only from Default and the With methods; a null argument throws
    /// here.
    /// </summary>
    AlignmentModifier(ModifierCore modifierCore, ModableValue<HorizontalAlignment> horizontalAlignment, ModableValue<VerticalAlignment> verticalAlignment)
    {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        HorizontalAlignment = horizontalAlignment ?? throw new ArgumentNullException(nameof(horizontalAlignment));
        VerticalAlignment = verticalAlignment ?? throw new ArgumentNullException(nameof(verticalAlignment));
    }

    public FilterDomain AvailableDomains => FilterDomain.Graphics | FilterDomain.Text;

    /// <summary>
    /// The current horizontal alignment modification state.
    /// </summary>
    public ModableValue<HorizontalAlignment> HorizontalAlignment { get; }

    public AbstractIcons Icon => AbstractIcons.AlignmentModifier;

    public ModifierCore ModifierCore { get; }

    /// <summary>
    /// The current vertical alignment modification state.
    /// </summary>
    public ModableValue<VerticalAlignment> VerticalAlignment { get; }

    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        ISyntaxNodeSelector selector = ModifierCore.GetSelector();

        // An Inherit mode leaves the property as it is, so only explicitly set axes are written,
        // tagged with modifier origin.
        if (HorizontalAlignment.Mode != SettingMode.Inherit)
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Value, selector, PropertyOrigin.Modifier);

        if (VerticalAlignment.Mode != SettingMode.Inherit)
            package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(VerticalAlignment.Value, selector, PropertyOrigin.Modifier);

        // Runs after the two explicit sets and only when at least one axis is set. It re-targets
        // horizontal alignment on nodes matched by both the paragraph selector and this modifier's
        // selector, so setting only the vertical axis still triggers it.
        if (HorizontalAlignment.Mode != SettingMode.Inherit || VerticalAlignment.Mode != SettingMode.Inherit)
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(new RotateAlignmentToTextRotationValue(), AllSelector.Create(new ISyntaxNodeSelector[] { new ParagraphSelector(), selector }));

        return package;
    }

    /// <summary>
    /// Determines whether this modifier holds the same data as another modifier.
    /// </summary>
    /// <param name="other">The other modifier to compare with.</param>
    /// <returns><c>true</c> if the core and both alignments are data-equal; otherwise <c>false</c>.</returns>
    public bool IsDataEqual(IModifier other)
    {
        // Compares only the core and the two alignments; the type check below makes modifiers of
        // another type unequal.
        if (ReferenceEquals(this, other)) return true;

        if (other is not AlignmentModifier otherAlignment)
            return false;

        return ModifierCore.IsDataEqual(otherAlignment.ModifierCore) &&
               HorizontalAlignment.IsDataEqual(otherAlignment.HorizontalAlignment) &&
               VerticalAlignment.IsDataEqual(otherAlignment.VerticalAlignment);
    }

    /// <summary>
    /// Create a new instance of <see cref="AlignmentModifier"/> with the specified alignments.
    /// </summary>
    /// <param name="horizontalAlignment">The value to apply to horizontal alignment.</param>
    /// <param name="verticalAlignment">The value to apply to vertical alignment.</param>
    public AlignmentModifier WithAlignment(ModableValue<HorizontalAlignment> horizontalAlignment, ModableValue<VerticalAlignment> verticalAlignment)
    {
        // Returns the same instance when nothing changes, so callers comparing by reference see no
        // change.
        if (horizontalAlignment.Equals(HorizontalAlignment) && verticalAlignment.Equals(VerticalAlignment))
            return this;

        return new(ModifierCore, horizontalAlignment, verticalAlignment);
    }

    /// <summary>
    /// Create a new instance of <see cref="AlignmentModifier"/> with the specified horizontal alignment.
    /// </summary>
    /// <param name="horizontalAlignment">The value to apply to horizontal alignment.</param>
    public AlignmentModifier WithHorizontalAlignment(ModableValue<HorizontalAlignment> horizontalAlignment)
    {
        if (horizontalAlignment.Equals(HorizontalAlignment))
            return this;

        return new(ModifierCore, horizontalAlignment, VerticalAlignment);
    }

    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        // Same shortcut as the other With methods: an equal core keeps this instance.
        if (modifierCore.Equals(ModifierCore))
            return this;

        return new AlignmentModifier(modifierCore, HorizontalAlignment, VerticalAlignment);
    }

    /// <summary>
    /// Create a new instance of <see cref="AlignmentModifier"/> with the specified vertical alignment.
    /// </summary>
    /// <param name="verticalAlignment">The value to apply to vertical alignment.</param>
    public AlignmentModifier WithVerticalAlignment(ModableValue<VerticalAlignment> verticalAlignment)
    {
        if (verticalAlignment.Equals(VerticalAlignment))
            return this;

        return new(ModifierCore, HorizontalAlignment, verticalAlignment);
    }

    public sealed class Serializer : CompositeSerializer<AlignmentModifier>
    {
        protected override void Configure()
        {
            // Loading fills members by index without running the constructor, so the null checks
            // there do not apply to loaded data. Indexes 0 to 2 are the saved format and must not
            // be reordered.
            SkipConstructor = true;
            RegisterMember<ModifierCore>(0, "ModifierCore");
            RegisterMember<ModableValue<HorizontalAlignment>>(1, "HorizontalAlignment");
            RegisterMember<ModableValue<VerticalAlignment>>(2, nameof(VerticalAlignment));
        }
    }
}
