using System;
using System.Collections.Immutable;
using System.ComponentModel;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Represents a modifier that adjusts flag definition.
/// </summary>
public class FlagModifier : IModifier, IValueSourceProvider, IModifierGraphicsProducer, ISyntaxModifier
{
    //
    // Static
    //

    private static readonly double s_defaultManualValue =
            12 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle);
#pragma warning disable IDE0051
    private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal =
            ModableValue<HorizontalAlignment>.Inherit(HorizontalAlignment.Center);
    private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical =
            ModableValue<VerticalAlignment>.Inherit(VerticalAlignment.Center);
    /// <summary>
    /// Centre/middle placement matches the alignment defaults above, so migrated files without
    /// placement data land at the same spot.
    /// </summary>
    private static readonly LayoutPlacementSettings s_defaultAdornerControlContainer =
            new LayoutPlacementSettings(AdornerHorizontalPosition.Center, AdornerVerticalPosition.Middle);
    /// <summary>
    /// The 4 margin is an inherited default, so Apply does not set it unless the mode becomes
    /// Manual.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin =
            ModableValue<Thickness>.Inherit((Thickness)4d);
#pragma warning restore IDE0051

    /// <summary>
    /// Width and height both start in Inherit mode, so Apply writes no size until a user chooses
    /// another mode.
    /// </summary>
    private static Lazy<FlagModifier> s_default =
        new Lazy<FlagModifier>(() => new FlagModifier(
                ModifierCore.Create(),
                ValueSource.Empty,
                ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
                ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
                s_defaultAdornerControlContainer,
                s_defaultMargin,
                FlagNoMatchBehavior.ShowAsEmpty));

    /// <summary>
    /// Gets the default instance of the <see cref="FlagModifier"/> class.
    /// </summary>
    public static FlagModifier Default => s_default.Value;

    //
    // Constructors
    //

    private FlagModifier(
            ModifierCore modifierCore,
            ValueSource valueSource,
            ModableValue<double, SizeSettingMode> width,
            ModableValue<double, SizeSettingMode> height,
            LayoutPlacementSettings adornedControlSettings,
            ModableValue<Thickness> margin,
            FlagNoMatchBehavior noMatchBehavior)
    {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        ValueSource = valueSource ?? throw new ArgumentNullException(nameof(valueSource));
        Width = width ?? throw new ArgumentNullException(nameof(width));
        Height = height ?? throw new ArgumentNullException(nameof(height));
        LayoutPlacementSettings = adornedControlSettings ??
                throw new ArgumentNullException(nameof(adornedControlSettings));
        // Margin and the no-match behaviour are not null-checked, unlike the other members.
        Margin = margin;
        NoMatchBehavior = noMatchBehavior;
    }

    //
    // IModifier
    //

    /// <summary>
    /// Gets the available filter domains for this modifier.
    /// </summary>
    public FilterDomain AvailableDomains => FilterDomain.Cells;

    /// <summary>
    /// Gets icon.
    /// </summary>
    public AbstractIcons Icon => AbstractIcons.Flag;

    /// <summary>
    /// Gets modifier core.
    /// </summary>
    public ModifierCore ModifierCore { get; }

    //
    // Properties
    //

    /// <summary>
    /// Gets the height of the flag.
    /// </summary>
    public ModableValue<double, SizeSettingMode> Height { get; }

    /// <summary>
    /// Gets the label position strategy.
    /// </summary>
    public LayoutPlacementSettings LayoutPlacementSettings { get; }

    /// <summary>
    /// Gets the margin.
    /// </summary>
    public ModableValue<Thickness> Margin { get; }

    /// <summary>
    /// Gets the no match behavior.
    /// </summary>
    public FlagNoMatchBehavior NoMatchBehavior { get; }

    /// <summary>
    /// Gets the value source.
    /// </summary>
    public ValueSource ValueSource { get; }

    /// <summary>
    /// Gets the width of the flag.
    /// </summary>
    public ModableValue<double, SizeSettingMode> Width { get; }

    //
    // IValueSourceProvider
    //

    IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource) =>
        WithValueSource(valueSource);

    //
    // Enums
    //

    /// <summary>
    /// Defines behavior for when the flag does not match any contexts.
    /// </summary>
    public enum FlagNoMatchBehavior
    {
        /// <summary>
        /// Show the text.
        /// </summary>
        [Description("Show text")]
        ShowText,

        /// <summary>
        /// Show as empty.
        /// </summary>
        [Description("Show empty")]
        ShowAsEmpty
    }

    //
    // ISyntaxModifier
    //

    /// <summary>
    /// Applies the flag definition. Defines flag markings.
    /// </summary>
    /// <param name="package">The syntax package to be modified.</param>
    /// <returns>The modified syntax package.</returns>
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        ModifierContextOwner owner = new ModifierContextOwner(ModifierCore.Key);
        ISyntaxNodeSelector selector = ModifierCore.GetSelector();
        // Each call builds fresh nodes from the current settings, so nodes are never shared
        // between applications.
        IDataPointer dataPointer = ValueSource.GetDataPointer();

        // Show-text is passed as a flag on the annotation, so the renderer can fall back to text
        // when nothing matches.
        SyntaxNode flagNode = new SyntaxNode(
                new FlagSyntaxAnnotation(
                        owner,
                        dataPointer,
                        ModableFlag.Automatic,
                        NoMatchBehavior == FlagNoMatchBehavior.ShowText));
        // Every later property on the flag targets this exact node instance, so the node must be
        // created before any of them.
        ExactNodeSelector flagNodeSelector = new ExactNodeSelector(flagNode);

        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, flagNodeSelector);

        // In Inherit mode no width is written, leaving the size to come from elsewhere. Height and
        // margin follow the same pattern below.
        if (Width.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<WidthProperty, ModableLength>(
                    ModableLength.FromModableValue(Width),
                    flagNodeSelector,
                    PropertyOrigin.Modifier);
        }

        if (Height.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<HeightProperty, ModableLength>(
                    ModableLength.FromModableValue(Height),
                    flagNodeSelector,
                    PropertyOrigin.Modifier);
        }

        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(
                    Margin.Value,
                    flagNodeSelector,
                    PropertyOrigin.Modifier);
        }

        // Adorner placement wraps the flag and the original text flow in one adorner node.
        // Otherwise the flag itself replaces the content and is positioned by alignment.
        SyntaxNode flagInjection;
        if (LayoutPlacementSettings.UseAdorner)
        {
            AdornerSyntaxAnnotation adornerAnnotation = new AdornerSyntaxAnnotation(
                    owner,
                    AdornedControlSettings.Create(LayoutPlacementSettings));
            SyntaxNode targetNode = new SyntaxNode(
                    new TextFlowSyntaxAnnotation(
                            owner,
                            InheritDataPointer.Instance));
            // The target node inherits the data pointer so the adorned text still shows the cell's
            // own content next to the flag.
            flagInjection = new SyntaxNode(adornerAnnotation, [flagNode, targetNode]);
        }
        else
        {
            flagInjection = flagNode;
            // In replace mode with show-text, only cells where the flag matched are replaced, so
            // unmatched cells keep their text. The adorner path needs no such filter because the
            // text node stays in place.
            if (NoMatchBehavior == FlagNoMatchBehavior.ShowText)
            {
                selector = new AllSelector(selector, new FlagMatchedSelector());
            }

            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(
                    FromPosition(LayoutPlacementSettings.HorizontalPosition),
                    flagNodeSelector,
                    PropertyOrigin.Modifier);
            package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(
                    FromPosition(LayoutPlacementSettings.VerticalPosition),
                    flagNodeSelector,
                    PropertyOrigin.Modifier);
        }

        package = package.InjectNode(flagInjection, selector, InjectionMode.Replace);

        // The stack index is bumped after the flag's z-order was taken from the old index, so a
        // later modifier draws above this flag.
        return package.BumpStackIndex(1);
    }

    //
    // IDataEquatable
    //

    /// <summary>
    /// Checks if the given object is equal to this object based on its data.
    /// </summary>
    /// <param name="other">The object to compare with.</param>
    /// <returns>True if the objects are equal, otherwise false.</returns>
    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not FlagModifier flagModifier)
        {
            return false;
        }

        // Every member takes part, including the serialized-only defaults' successors, so any
        // change of setting makes two modifiers unequal.
        return ModifierCore.IsDataEqual(flagModifier.ModifierCore) &&
                ValueSource.IsDataEqual(flagModifier.ValueSource) &&
                Width.IsDataEqual(flagModifier.Width) &&
                Height.IsDataEqual(flagModifier.Height) &&
                Margin.IsDataEqual(flagModifier.Margin) &&
                LayoutPlacementSettings.IsDataEqual(flagModifier.LayoutPlacementSettings) &&
                NoMatchBehavior.Equals(flagModifier.NoMatchBehavior);
    }

    //
    // Methods
    //

    /// <summary>
    /// Returns a copy of this modifier with a type-specific <see cref="Height"/> object.
    /// </summary>
    /// <param name="height">The height.</param>
    /// <returns>A copy of this modifier with a type-specific <see cref="Height"/> object.</returns>
    public FlagModifier WithHeight(ModableValue<double, SizeSettingMode> height)
    {
        return new FlagModifier(
                ModifierCore,
                ValueSource,
                Width,
                height,
                LayoutPlacementSettings,
                Margin,
                NoMatchBehavior);
    }

    //
    // IModifier
    //

    /// <inheritdoc />
    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        return new FlagModifier(
                modifierCore,
                ValueSource,
                Width,
                Height,
                LayoutPlacementSettings,
                Margin,
                NoMatchBehavior);
    }

    /// <summary>
    /// Returns a copy of this modifier with a type-specific <see cref="LayoutPlacementSettings"/> object.
    /// </summary>
    /// <param name="layoutPlacementSettings">The label data positioning settings.</param>
    /// <returns>
    /// A copy of this modifier with a type-specific <see cref="LayoutPlacementSettings"/> object.
    /// </returns>
    public FlagModifier WithLayoutPlacementSettings(LayoutPlacementSettings layoutPlacementSettings)
    {
        return new FlagModifier(
                ModifierCore,
                ValueSource,
                Width,
                Height,
                layoutPlacementSettings,
                Margin,
                NoMatchBehavior);
    }

    /// <summary>
    /// Returns a copy of this modifier with a type-specific <see cref="Margin"/> object.
    /// </summary>
    /// <param name="margin">The margin.</param>
    /// <returns>
    /// A copy of this modifier with a type-specific <see cref="Margin"/> object.
    /// </returns>
    public FlagModifier WithMargin(ModableValue<Thickness> margin)
    {
        return new FlagModifier(
                ModifierCore,
                ValueSource,
                Width,
                Height,
                LayoutPlacementSettings,
                margin,
                NoMatchBehavior);
    }

    /// <summary>
    /// Returns a copy of this modifier with a type-specific <see cref="NoMatchBehavior"/> object.
    /// </summary>
    /// <param name="noMatchBehavior">The no match behavior.</param>
    /// <returns>
    /// A copy of this modifier with a type-specific no match behavior object.
    /// </returns>
    public FlagModifier WithNoMatchBehavior(FlagNoMatchBehavior noMatchBehavior)
    {
        return new FlagModifier(
                ModifierCore,
                ValueSource,
                Width,
                Height,
                LayoutPlacementSettings,
                Margin,
                noMatchBehavior);
    }

    /// <summary>
    /// Returns a copy of this modifier with a specific <see cref="Dratanor.Oak.Core.Modification.ValueSource"/> object.
    /// </summary>
    /// <param name="valueSource">The value source.</param>
    /// <returns>A copy of this modifier with a specific <see cref="Dratanor.Oak.Core.Modification.ValueSource"/> object.</returns>
    public FlagModifier WithValueSource(ValueSource valueSource)
    {
        return new FlagModifier(
                ModifierCore,
                valueSource,
                Width,
                Height,
                LayoutPlacementSettings,
                Margin,
                NoMatchBehavior);
    }

    /// <summary>
    /// Returns a copy of this modifier with a type-specific <see cref="Width"/> object.
    /// </summary>
    /// <param name="width">The width.</param>
    /// <returns>
    /// A copy of this modifier with a type-specific <see cref="Width"/> object.
    /// </returns>
    public FlagModifier WithWidth(ModableValue<double, SizeSettingMode> width)
    {
        return new FlagModifier(
                ModifierCore,
                ValueSource,
                width,
                Height,
                LayoutPlacementSettings,
                Margin,
                NoMatchBehavior);
    }

    //
    // Private
    //

    private static AdornerHorizontalPosition FromAlignment(HorizontalAlignment alignment)
    {
        // Any value other than Left or Right, including unknown ones, maps to Center. The vertical
        // mapping below likewise falls back to Middle.
        return alignment switch
        {
            HorizontalAlignment.Left => AdornerHorizontalPosition.Left,
            HorizontalAlignment.Right => AdornerHorizontalPosition.Right,
            _ => AdornerHorizontalPosition.Center,
        };
    }

    private static AdornerVerticalPosition FromAlignment(VerticalAlignment alignment)
    {
        return alignment switch
        {
            VerticalAlignment.Top => AdornerVerticalPosition.Top,
            VerticalAlignment.Bottom => AdornerVerticalPosition.Bottom,
            _ => AdornerVerticalPosition.Middle,
        };
    }

    /// <summary>
    /// This is the inverse of FromAlignment, used in replace mode, with the same centre/middle
    /// fallback.
    /// </summary>
    private HorizontalAlignment FromPosition(AdornerHorizontalPosition position)
    {
        return position switch
        {
            AdornerHorizontalPosition.Left => HorizontalAlignment.Left,
            AdornerHorizontalPosition.Right => HorizontalAlignment.Right,
            _ => HorizontalAlignment.Center,
        };
    }

    private VerticalAlignment FromPosition(AdornerVerticalPosition position)
    {
        return position switch
        {
            AdornerVerticalPosition.Top => VerticalAlignment.Top,
            AdornerVerticalPosition.Bottom => VerticalAlignment.Bottom,
            _ => VerticalAlignment.Center,
        };
    }

    //
    // Serializer
    //

    /// <summary>
    /// Serializer class for the <see cref="FlagModifier"/> object.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<FlagModifier>
    {
        //
        // CompositeSerializer
        //

        /// <inheritdoc/>
        protected override void Configure()
        {
            // Loading bypasses the constructor, so the null checks there do not run for stored
            // data.
            SkipConstructor = true;
            RegisterMember<ModifierCore>(
                    0,
                    nameof(FlagModifier.ModifierCore));
            RegisterMember<ValueSource>(
                    1,
                    nameof(FlagModifier.ValueSource));
            RegisterMember<ModableValue<double, SizeSettingMode>>(
                    2,
                    nameof(FlagModifier.Width));
            RegisterMember<ModableValue<double, SizeSettingMode>>(
                    3,
                    nameof(FlagModifier.Height));
            // Indices 4 and 5 held separate alignment values in older files. They are read only to
            // build placement settings at index 6.
            RegisterMigration<ModableValue<HorizontalAlignment>>(4);
            RegisterMigration<ModableValue<VerticalAlignment>>(5);
            RegisterMember<LayoutPlacementSettings>(
                    6,
                    nameof(FlagModifier.LayoutPlacementSettings));
            RegisterMember<ModableValue<Thickness>>(
                    7,
                    nameof(FlagModifier.Margin));
            // Indices are the saved layout. Never renumber them; new members take new indices and
            // need a default in Migrate.
            RegisterMember<FlagNoMatchBehavior>(
                    8,
                    nameof(FlagModifier.NoMatchBehavior));
        }

        /// <inheritdoc/>
        protected override void Migrate(IMigrationMessage message)
        {
            // These defaults fill the old slots when a file lacks them, so the reads below always
            // have a value.
            message.SetMigrationDefaultValue(4, s_defaultAligmentHorizontal);
            message.SetMigrationDefaultValue(5, s_defaultAligmentVertical);

            // The placement is rebuilt only when a file has no explicit index 6, so newer files
            // keep their stored placement.
            if (!message.IsExplicitlySet(6))
            {
                HorizontalAlignment horizontalAlignment = s_defaultAligmentHorizontal.Value;
                VerticalAlignment verticalAlignment = s_defaultAligmentVertical.Value;
                if (message.IsExplicitlySet(4))
                {
                    ModableValue<HorizontalAlignment> horizontalValue = message.GetMemberValue<ModableValue<HorizontalAlignment>>(4);
                    // Only Manual alignments carry over. Inherited ones fall back to
                    // centre/middle, the same as a missing value.
                    if (horizontalValue.Mode == SettingMode.Manual)
                    {
                        horizontalAlignment = horizontalValue.Value;
                    }
                }
                if (message.IsExplicitlySet(5))
                {
                    ModableValue<VerticalAlignment> verticalValue = message.GetMemberValue<ModableValue<VerticalAlignment>>(5);
                    if (verticalValue.Mode == SettingMode.Manual)
                    {
                        verticalAlignment = verticalValue.Value;
                    }
                }
                LayoutPlacementSettings vlps = new LayoutPlacementSettings(
                        FromAlignment(horizontalAlignment),
                        FromAlignment(verticalAlignment));
                // This writes the derived placement into index 6. For example, a manual Left/Top
                // gives a placement of Left, Top.
                message.OverwriteValue(6, vlps);
            }

            // Files older than the margin and no-match members get the same defaults as Default:
            // an inherited 4 margin and ShowAsEmpty.
            message.SetMigrationDefaultValue(7, s_defaultMargin);
            message.SetMigrationDefaultValue(8, FlagNoMatchBehavior.ShowAsEmpty);
        }
    }
}
