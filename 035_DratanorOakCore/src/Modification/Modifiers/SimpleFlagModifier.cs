/*
 * Defines an immutable modifier that places a flag into a syntax package, along with its versioned
 * serializer. Apply builds one flag placeholder node and attaches z-order, optional size and
 * optional margin properties to that exact node. It then either wraps the placeholder in an
 * adorner with a text-flow sibling, or sets alignment properties on it directly. Finally it
 * replaces the nodes chosen by the core's selector and advances the package's stack index. The
 * serializer reads members by fixed index and converts older stored alignment members 4 and 5 into
 * the placement member 6. The With* methods produce changed copies.
 */
using System;
using System.Collections.Immutable;

using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Serialization.Composites;

using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// All state is assigned once in the constructor and exposed read-only, so one instance such as
/// Default can be shared freely and every change goes through a With* copy.
/// </summary>
public class SimpleFlagModifier : IModifier, ISyntaxModifier
{
    private static readonly LayoutPlacementSettings s_defaultAdornerControlContainer = new(AdornerHorizontalPosition.Center, AdornerVerticalPosition.Middle);
    private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal = ModableValue<HorizontalAlignment>.Inherit(HorizontalAlignment.Center);
    private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical = ModableValue<VerticalAlignment>.Inherit(VerticalAlignment.Center);
    /// <summary>
    /// Twelve rectangle graphical units; Default uses this for both width and height, but in
    /// Inherit mode, so Apply writes no size until a caller switches the mode.
    /// </summary>
    private static readonly double s_defaultManualValue = 12 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle);
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4d);

    /// <summary>
    /// Static initializers run in textual order, and the lambda runs only on first access to
    /// Default, so the fields it reads are already set.
    /// </summary>
    private static Lazy<SimpleFlagModifier> s_default = new(() => new SimpleFlagModifier(ModifierCore.Create(), FlagRepository.DefaultKey, ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit), ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit), s_defaultAdornerControlContainer, s_defaultMargin));

    /// <summary>
    /// Serializer for the SimpleFlagModifier. Supports the following serialization mitigations:
    /// 20260203: Missing Alignment properties (horizontal/vertical) are inherited from the supplied default values.
    /// 20260203: Convert Alignment properties to a single LayoutPlacement property.
    /// 20260203: Missing margin is inherited from the supplied default value.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<SimpleFlagModifier>
    {
        protected override void Configure()
        {
            // The numbers passed below identify each member in stored data, so an index must not
            // be renumbered or reused for another type.
            SkipConstructor = true;
            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            RegisterMember<Key>(1, nameof(FlagKey));
            RegisterMember<ModableValue<double, SizeSettingMode>>(2, nameof(Width));
            RegisterMember<ModableValue<double, SizeSettingMode>>(3, nameof(Height));
            // legacy members reserved indices to preserve backwards compat with old data:
            RegisterMigration<ModableValue<HorizontalAlignment>>(4);
            RegisterMigration<ModableValue<VerticalAlignment>>(5);
            RegisterMember<LayoutPlacementSettings>(6, nameof(LayoutPlacementSettings));
            RegisterMember<ModableValue<Thickness>>(7, nameof(Margin));
        }
        /// <summary>
        /// Fills gaps in stored data after reading. Members 4 and 5 get defaults so they can be
        /// queried, and member 6 is built from them only when 6 was never stored. For example,
        /// stored horizontal Manual Left and vertical Inherit Bottom give placement (Left, Middle),
        /// because the inherited vertical value is replaced by the default Center.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // 20260203: Missing Alignment properties (horizontal/vertical) are inherited from the supplied default values.
            message.SetMigrationDefaultValue(4, s_defaultAligmentHorizontal);
            message.SetMigrationDefaultValue(5, s_defaultAligmentVertical);

            // 20260203: Convert Alignment properties to a single LayoutPlacement property.
            if (!message.IsExplicitlySet(6))
            {
                // Start from Center/Center so that a missing or non-manual stored alignment falls
                // back to the centred placement that Default also uses.
                var ha = s_defaultAligmentHorizontal.Value;
                var va = s_defaultAligmentVertical.Value;
                if (message.IsExplicitlySet(4))
                {
                    var m_ha = message.GetMemberValue<ModableValue<HorizontalAlignment>>(4);
                    // Only a manually chosen alignment carries over; any other mode keeps the
                    // default.
                    if (m_ha.Mode == SettingMode.Manual)
                    {
                        ha = m_ha.Value;
                    }
                }
                if (message.IsExplicitlySet(5))
                {
                    var m_va = message.GetMemberValue<ModableValue<VerticalAlignment>>(5);
                    if (m_va.Mode == SettingMode.Manual)
                    {
                        va = m_va.Value;
                    }
                }
                // Center maps to Middle on the vertical axis, and any value other than the two
                // named edges becomes centred.
                var lp = new LayoutPlacementSettings(FromAlignment(ha), FromAlignment(va));
                message.OverwriteValue(6, lp);
            }

            // 20260203: Missing margin is inherited from the supplied default value.
            message.SetMigrationDefaultValue(7, s_defaultMargin);
        }
    }

    public static SimpleFlagModifier Default => s_default.Value;

    /// <summary>
    /// Throws ArgumentNullException for a null placement, core, height or width; the remaining
    /// arguments are stored as given.
    /// </summary>
    private SimpleFlagModifier(ModifierCore modifierCore, Key flagKey, ModableValue<double, SizeSettingMode> width, ModableValue<double, SizeSettingMode> height, LayoutPlacementSettings adornedControlSettings, ModableValue<Thickness> margin)
    {
        LayoutPlacementSettings = adornedControlSettings ?? throw new ArgumentNullException(nameof(adornedControlSettings));
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        Height = height ?? throw new ArgumentNullException(nameof(height));
        Width = width ?? throw new ArgumentNullException(nameof(width));
        FlagKey = flagKey;
        Margin = margin;
    }

    public FilterDomain AvailableDomains => FilterDomain.Cells;
    public Key FlagKey { get; }
    public ModableValue<double, SizeSettingMode> Height { get; }
    
    public AbstractIcons Icon => AbstractIcons.FlagExport;

    public LayoutPlacementSettings LayoutPlacementSettings { get; }
    public ModableValue<Thickness> Margin { get; }
    public ModifierCore ModifierCore { get; }
    public ModableValue<double, SizeSettingMode> Width { get; }

    /// <summary>
    /// Migrates an Alignment value (Left/Center/Right) to Oak's AdornerPosition (Left/Center/Right).
    /// </summary>
    /// <param name="a">Horizontal Alignment</param>
    /// <returns>Adorner Horizontal Position</returns>
    private static AdornerHorizontalPosition FromAlignment(HorizontalAlignment a) => a switch
    {
        HorizontalAlignment.Left => AdornerHorizontalPosition.Left,
        HorizontalAlignment.Right => AdornerHorizontalPosition.Right,
        _ => AdornerHorizontalPosition.Center,
    };

    /// <summary>
    /// Migrates an Alignment value (Top/Center/Bottom) to Oak's AdornerPosition (Top/Middle/Bottom).
    /// </summary>
    /// <param name="a">Vertical Alignment</param>
    /// <returns>Adorner Vertical Position</returns>
    private static AdornerVerticalPosition FromAlignment(VerticalAlignment a) => a switch
    {
        VerticalAlignment.Top => AdornerVerticalPosition.Top,
        VerticalAlignment.Bottom => AdornerVerticalPosition.Bottom,
        _ => AdornerVerticalPosition.Middle,
    };

    /// <summary>
    /// Migrates an Oak's AdornerHorizontalPosition  to HorizontalAlignment.
    /// </summary>
    /// <param name="p">Horizontal position</param>
    /// <returns>Alignment</returns>
    private HorizontalAlignment FromPosition(AdornerHorizontalPosition p) => p switch
    {
        AdornerHorizontalPosition.Left => HorizontalAlignment.Left,
        AdornerHorizontalPosition.Right => HorizontalAlignment.Right,
        _ => HorizontalAlignment.Center,
    };

    /// <summary>
    /// Migrates an Oak's AdornerVerticalPosition  to VerticalAlignment.
    /// </summary>
    /// <param name="p">Vertical position</param>
    /// <returns>Alignment</returns>
    private VerticalAlignment FromPosition(AdornerVerticalPosition p) => p switch
    {
        AdornerVerticalPosition.Top => VerticalAlignment.Top,
        AdornerVerticalPosition.Bottom => VerticalAlignment.Bottom,
        _ => VerticalAlignment.Center,
    };

    /// <summary>
    /// Returns a new package rather than mutating the input. Each SetProperty and InjectNode result
    /// is reassigned to package, so later steps build on earlier ones and the final stack bump
    /// applies to the fully modified package.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // A single owner built from the core's key is shared by every annotation created here,
        // tying all injected nodes to this modifier.
        var owner = new ModifierContextOwner(ModifierCore.Key);

        var selector = ModifierCore.GetSelector();
        // The placeholder is the flag node itself, and ExactNodeSelector targets only this
        // instance, so the properties below land on the flag and not on other nodes.
        var placeholder = new SyntaxNode(new FlagSyntaxAnnotation(owner, InheritDataPointer.Instance, ModableFlag.Simple(FlagKey), false));
        var selectionPlaceholder = new ExactNodeSelector(placeholder);

        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, selectionPlaceholder);
        // Inherit means no width property is written, leaving the width to whatever the package
        // already resolves; every other mode converts the stored value into a length.
        if (Width.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(Width), selectionPlaceholder, PropertyOrigin.Modifier);
        }
        if (Height.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.FromModableValue(Height), selectionPlaceholder, PropertyOrigin.Modifier);
        }
        // Margin is written only in Manual mode; an inherited margin adds no property.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, selectionPlaceholder, PropertyOrigin.Modifier);
        }

        SyntaxNode injectionNode;

        // In adorner mode the position travels inside the adorner settings, so no alignment
        // properties are set. The placeholder becomes the first child of the adorner node, next to
        // a text-flow node.
        if (LayoutPlacementSettings.UseAdorner)
        {
            var adornerAnnotation = new AdornerSyntaxAnnotation(owner, AdornedControlSettings.Create(LayoutPlacementSettings));
            var secondary = new[] { placeholder, new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance)) }.ToImmutableList();
            injectionNode = new SyntaxNode(adornerAnnotation, secondary);
        }
        else
        {
            // Without an adorner the flag is injected bare, and its placement becomes alignment
            // properties; for example, vertical Middle becomes VerticalAlignment.Center.
            injectionNode = placeholder;
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(FromPosition(LayoutPlacementSettings.HorizontalPosition), selectionPlaceholder, PropertyOrigin.Modifier);
            package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(FromPosition(LayoutPlacementSettings.VerticalPosition), selectionPlaceholder, PropertyOrigin.Modifier);
        }

        package = package.InjectNode(injectionNode, selector, InjectionMode.Replace);
        // InjectNode replaces the nodes matched by the core's selector with the injection node.
        // The index then moves up by one, so the next modifier's z-order differs from this one's.
        return package.BumpStackIndex(1);
    }

    /// <summary>
    /// Compares data rather than identity. The same instance is equal at once, a null or different
    /// modifier type is unequal, and otherwise all six members must match. FlagKey is compared with
    /// ==, and the others with their own IsDataEqual.
    /// </summary>
    public bool IsDataEqual(IModifier? other)
    {
        if (ReferenceEquals(this, other)) { return true; }
        if (other is not SimpleFlagModifier m) { return false; }
        return ModifierCore.IsDataEqual(m.ModifierCore)
            && FlagKey == m.FlagKey
            && Width.IsDataEqual(m.Width)
            && Margin.IsDataEqual(m.Margin)
            && Height.IsDataEqual(m.Height)
            && LayoutPlacementSettings.IsDataEqual(m.LayoutPlacementSettings);

    }

    /// <summary>
    /// Each With* method copies every member and swaps only the named one. Because each copy goes
    /// through the constructor, the same null checks apply. WithModifierCore returns IModifier,
    /// while the others return the concrete type.
    /// </summary>
    public SimpleFlagModifier WithFlagKey(Key key) => new(ModifierCore, key, Width, Height, LayoutPlacementSettings, Margin);
    public SimpleFlagModifier WithHeight(ModableValue<double, SizeSettingMode> height) => new(ModifierCore, FlagKey, Width, height, LayoutPlacementSettings, Margin);
    public SimpleFlagModifier WithLayoutPlacementSettings(LayoutPlacementSettings layoutPlacementSettings) => new(ModifierCore, FlagKey, Width, Height, layoutPlacementSettings, Margin);
    public SimpleFlagModifier WithMargin(ModableValue<Thickness> margin) => new(ModifierCore, FlagKey, Width, Height, LayoutPlacementSettings, margin);
    public IModifier WithModifierCore(ModifierCore modifierCore) => new SimpleFlagModifier(modifierCore, FlagKey, Width, Height, LayoutPlacementSettings, Margin);
    public SimpleFlagModifier WithWidth(ModableValue<double, SizeSettingMode> width) => new(ModifierCore, FlagKey, width, Height, LayoutPlacementSettings, Margin);
}
