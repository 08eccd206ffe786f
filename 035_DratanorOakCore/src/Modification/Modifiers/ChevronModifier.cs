/*
 * ChevronModifier is an immutable modifier that replaces the cells picked by its selector with a
 * chevron node and writes its chosen settings onto that node as properties. Apply puts the chevron
 * node, which wraps a text-flow child, into the package in place of the selected nodes. It then
 * sets z-order, colours, border, direction, flatness, skew, size, margin, alignment and font
 * settings, and returns the package with its stack index raised by one. Each wither returns a new
 * instance, or the same instance when the value is unchanged. The nested Serializer stores members
 * by slot number and turns older layouts (plain colours, fill mode, thickness mode) into the
 * current numeric border thickness and colour-pointer members.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

#region

using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;
using global::Grunt.Chromatics;

#endregion

/// <summary>
///     Provides the means of applying chevrons to cells.
/// </summary>
/// <remarks>
///     This should not be confused with <see cref="ArrowModifier" />.
/// </remarks>
public sealed class ChevronModifier : IModifier, IDataEquatable<IModifier>, IModifierGraphicsProducer
{
    /// <summary>
    /// Zero thickness is also the marker Migrate uses: the old thickness-mode slot is read only
    /// while the migrated thickness still equals this value.
    /// </summary>
    private const double c_defaultBorderThickness = 0.0;
    /// <summary>
    /// A single shared instance, built on first access; variants come from the withers rather than
    /// from the private constructor.
    /// </summary>
    public static ChevronModifier Default => s_default.Value;

    /// <summary>
    /// Inherit mode with Center as its value; it is shared by Default and by Migrate for slot 10.
    /// </summary>
    private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal =
        ModableValue<HorizontalAlignment>.Inherit(Dratanor.Elements.Primitives.HorizontalAlignment.Center);

    /// <summary>
    /// Shared by Default and by Migrate for slot 11, just like the horizontal default.
    /// </summary>
    private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical =
        ModableValue<VerticalAlignment>.Inherit(Dratanor.Elements.Primitives.VerticalAlignment.Center);

    /// <summary>
    /// One container is shared by Default and by the slot 13 migration default.
    /// </summary>
    private static readonly FontSettingsContainer s_defaultFontSettings = FontSettingsContainer.Create();
    /// <summary>
    /// Twelve graphical units of the rectangle kind. Default keeps this as the value of Width and
    /// Height but in Inherit mode, so Apply writes no size for the default.
    /// </summary>
    private static readonly double s_defaultManualValue = 12.0 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle);

    /// <summary>
    /// An inherited margin of 4.0. Apply writes a margin only in Manual mode, so this value never
    /// reaches the package on its own.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4.0);

    /// <summary>
    /// Default uses an inherited RGB(70, 70, 70) fill, an inherited black border, zero thickness, a
    /// manual skew of 5.0, no flat first chevron and Left direction.
    /// </summary>
    private static Lazy<ChevronModifier> s_default = new(() => new ChevronModifier(
        ModifierCore.Create(),
        ModableValue<IColorPointer>.Inherit(ColorPointer.FromRgb(70, 70, 70)),
        ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Colors.Black)),
        c_defaultBorderThickness,
        ModableValue<double>.Manual(5.0),
        false,
        ShapeDirection.Left,
        ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
        ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
        s_defaultMargin,
        s_defaultAligmentHorizontal,
        s_defaultAligmentVertical,
        s_defaultFontSettings));

    /// <summary>
    /// Every instance is created through this constructor by Default or a wither; it validates skew
    /// first and rejects a null for each reference argument.
    /// </summary>
    private ChevronModifier(
        ModifierCore modifierCore,
        ModableValue<IColorPointer> fillColor,
        ModableValue<IColorPointer> borderColor,
        double borderThickness,
        ModableValue<double> skew,
        bool firstFlat,
        ShapeDirection direction,
        ModableValue<double, SizeSettingMode> width,
        ModableValue<double, SizeSettingMode> height,
        ModableValue<Thickness> margin,
        ModableValue<HorizontalAlignment> horizontalAlignment,
        ModableValue<VerticalAlignment> verticalAlignment,
        FontSettingsContainer fontSettingsContainer)
    {
        // The value is checked whatever the mode, so an inherited skew that carries a negative
        // value is rejected too.
        if (skew.Value < 0.0)
        {
            throw new ArgumentOutOfRangeException(nameof(skew));
        }

        HorizontalAlignment = horizontalAlignment ?? throw new ArgumentNullException(nameof(horizontalAlignment));
        VerticalAlignment = verticalAlignment ?? throw new ArgumentNullException(nameof(verticalAlignment));
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        FillColor = fillColor ?? throw new ArgumentNullException(nameof(fillColor));
        BorderColor = borderColor ?? throw new ArgumentNullException(nameof(borderColor));
        FontSettingsContainer = fontSettingsContainer ?? throw new ArgumentNullException(nameof(fontSettingsContainer));
        // Border thickness gets no range check here; Apply writes it whatever its value.
        BorderThickness = borderThickness;
        Skew = skew;
        FirstFlat = firstFlat;
        Direction = direction;
        Width = width ?? throw new ArgumentNullException(nameof(width));
        Height = height ?? throw new ArgumentNullException(nameof(height));
        Margin = margin ?? throw new ArgumentNullException(nameof(margin));
    }

    /// <inheritdoc />
    public FilterDomain AvailableDomains => FilterDomain.Cells;

    public ModableValue<IColorPointer> BorderColor { get; }
    public double BorderThickness { get; }
    /// <summary>
    /// In Apply, Right, Up and Down pick the matching neighbour-cell selector; any other value
    /// falls through to the west selector.
    /// </summary>
    public ShapeDirection Direction { get; }
    public ModableValue<IColorPointer> FillColor { get; }
    /// <summary>
    /// Apply writes this only to the chevron node that matches flatChevronSelector, not to every
    /// targeted node.
    /// </summary>
    public bool FirstFlat { get; }
    public FontSettingsContainer FontSettingsContainer { get; }
    public ModableValue<double, SizeSettingMode> Height { get; }
    public ModableValue<HorizontalAlignment> HorizontalAlignment { get; }
    public AbstractIcons Icon => AbstractIcons.Color;
    public ModableValue<Thickness> Margin { get; }
    public ModifierCore ModifierCore { get; }
    public ModableValue<double> Skew { get; }
    public ModableValue<VerticalAlignment> VerticalAlignment { get; }
    public ModableValue<double, SizeSettingMode> Width { get; }

    /// <inheritdoc />
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // One owner, keyed on the modifier core's key, tags both annotations and each notification
        // trace that Apply creates.
        ModifierContextOwner owner = new(ModifierCore.Key);

        // Each application builds a fresh node pair: a chevron annotation with a single text-flow
        // child whose data pointer is InheritDataPointer.Instance.
        SyntaxNode resultNode = new(
            new ChevronSyntaxAnnotation(owner),
            new SyntaxNode(
                new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance)));

        // Replace mode puts resultNode in place of whatever this selector matches in the package.
        ISyntaxNodeSelector targetSelector = ModifierCore.GetSelector();

        package = package.InjectNode(resultNode, targetSelector, InjectionMode.Replace);

        // Chevron logic: When for example a S (South) oriented chevron is next to a West oriented chevron, we can clearly see that
        // the west facing one has longer 'legs', appearing longer in the horizontal direction. The more you stack chevrons,
        // the more pronounced this becomes. To remedy this, we adjust some properties of the node representing the chevron here:
        // 1. Impose a Z-Order on the chevron, so that neighbouring S and W chevrons are always guaranteed to be rendered so that
        //    there is no overlap - there _can't_ be overlap, as the z-order prefers the corner overlap over the neighbouring character.
        ISyntaxNodeSelector neighbouringSelector = Direction switch
        {
            ShapeDirection.Right => new EastCellSelector(targetSelector),
            ShapeDirection.Up => new NorthCellSelector(targetSelector),
            ShapeDirection.Down => new SouthCellSelector(targetSelector),
            _ => new WestCellSelector(targetSelector)
        };

        // Pinning later properties to the exact injected node keeps them off other nodes that the
        // target selector would also match.
        ExactNodeSelector selector = new(resultNode);
        // This matches the chevron node only where the Direction-based cell selector does not
        // match. FirstFlat is written only there, and nodes it does not match keep whatever
        // FlatChevronProperty they would otherwise have.
        AllSelector flatChevronSelector = new(selector, new NotSelector(neighbouringSelector));
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, selector);

        // Add the modifier choice properties.
        if (FillColor.Mode != SettingMode.Inherit)
        {
            // The colour is wrapped with Modifier origin; if the referenced colour cannot be
            // resolved, the trace carries the owner and a message.
            ColorPropertyValue color = new(FillColor.Value, PropertyOrigin.Modifier);
            NotificationTrace trace = new(owner, "Failed to get the color referenced");
            package = package.SetProperty<FillProperty, Color>(color, selector, trace);
        }

        package = package.SetProperty<BorderThicknessProperty, double>(BorderThickness, selector, PropertyOrigin.Modifier);

        // Like the fill, the border colour is written only when its mode is not Inherit; border
        // thickness, above, is written unconditionally.
        if (BorderColor.Mode != SettingMode.Inherit)
        {
            ColorPropertyValue color = new(BorderColor.Value, PropertyOrigin.Modifier);
            NotificationTrace trace = new(owner, "Failed to get the color referenced");
            package = package.SetProperty<BorderColorProperty, Color>(color, selector, trace);
        }

        package = package.SetProperty<ShapeDirectionProperty, ShapeDirection>(Direction, selector, PropertyOrigin.Modifier);

        package = package.SetProperty<FlatChevronProperty, bool>(FirstFlat, flatChevronSelector, PropertyOrigin.Modifier);

        // Only Manual mode writes a skew. Any other mode, not just Inherit, leaves the property
        // alone, unlike the colour checks above.
        if (Skew.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<SkewProperty, double>(Skew.Value, selector, PropertyOrigin.Modifier);
        }

        // Any size mode other than Inherit is written; ModableLength.FromModableValue carries the
        // mode along with the number.
        if (Width.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(Width), selector, PropertyOrigin.Modifier);
        }

        if (Height.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.FromModableValue(Height), selector, PropertyOrigin.Modifier);
        }

        // Margin, like skew, is written only in Manual mode.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, selector, PropertyOrigin.Modifier);
        }

        // Alignments follow the colour rule: any mode other than Inherit is written.
        if (HorizontalAlignment.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Value, selector, PropertyOrigin.Modifier);
        }

        if (VerticalAlignment.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(VerticalAlignment.Value, selector, PropertyOrigin.Modifier);
        }

        // Apply cell font settings.
        DescendantsOfSelector setScope = new(selector);
        package = FontSettingsContainer.Apply(package, owner, setScope);

        // The current stack index was used above as the z-order, so raising it here gives the next
        // modifier applied to this package a different index.
        return package.BumpStackIndex(1);
    }

    /// <inheritdoc />
    public bool IsDataEqual(IModifier? other)
    {
        // Same instance is equal without comparing fields.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Any other modifier type, or null, is unequal because the type pattern fails.
        if (other is not ChevronModifier my)
        {
            return false;
        }

        // Every stored setting is compared. BorderThickness uses exact ==, while
        // WithBorderThickness uses a tolerance.
        return ModifierCore.IsDataEqual(my.ModifierCore) &&
               FillColor.IsDataEqual(my.FillColor) &&
               Skew.IsDataEqual(my.Skew) &&
               FirstFlat == my.FirstFlat &&
               Direction == my.Direction &&
               BorderColor.IsDataEqual(my.BorderColor) &&
               BorderThickness == my.BorderThickness &&
               Width.IsDataEqual(my.Width) &&
               Height.IsDataEqual(my.Height) &&
               Margin.IsDataEqual(my.Margin) &&
               HorizontalAlignment.IsDataEqual(my.HorizontalAlignment) &&
               VerticalAlignment.IsDataEqual(my.VerticalAlignment) &&
               FontSettingsContainer.IsDataEqual(my.FontSettingsContainer);
    }

    // Withers
    public ChevronModifier WithBorderColor(ModableValue<IColorPointer> borderColor)
    {
        // Equals, not IsDataEqual, decides whether the current instance is returned unchanged.
        return BorderColor.Equals(borderColor) ? this : new ChevronModifier(ModifierCore, FillColor, borderColor, BorderThickness, Skew, FirstFlat, Direction, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    public ChevronModifier WithBorderThickness(double borderThickness)
    {
        // A thickness close to the current one returns this, so tiny changes do not create a new
        // instance.
        return BorderThickness.IsCloseTo(borderThickness) ? this : new ChevronModifier(ModifierCore, FillColor, BorderColor, borderThickness, Skew, FirstFlat, Direction, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    public ChevronModifier WithDirection(ShapeDirection update)
    {
        // Direction is an enum, so plain equality decides whether a new instance is built.
        return update == Direction ? this : new ChevronModifier(ModifierCore, FillColor, BorderColor, BorderThickness, Skew, FirstFlat, update, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    public ChevronModifier WithFillColor(ModableValue<IColorPointer> fillColor)
    {
        return FillColor.Equals(fillColor) ? this : new ChevronModifier(ModifierCore, fillColor, BorderColor, BorderThickness, Skew, FirstFlat, Direction, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    public ChevronModifier WithFirstFlat(bool firstFlat)
    {
        // An unchanged flag returns the current instance.
        return FirstFlat == firstFlat ? this : new ChevronModifier(ModifierCore, FillColor, BorderColor, BorderThickness, Skew, firstFlat, Direction, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    public ChevronModifier WithFontSettingsContainer(FontSettingsContainer fontSettingsContainer)
    {
        // This and the withers below have no equality check; they build a new instance even when
        // the value is the same.
        return new ChevronModifier(ModifierCore, FillColor, BorderColor, BorderThickness, Skew, FirstFlat, Direction, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, fontSettingsContainer);
    }

    public ChevronModifier WithHeight(ModableValue<double, SizeSettingMode> height)
    {
        return new ChevronModifier(ModifierCore, FillColor, BorderColor, BorderThickness, Skew, FirstFlat, Direction, Width, height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    public ChevronModifier WithHorizontalAlignment(ModableValue<HorizontalAlignment> horizontalAlignment)
    {
        return new ChevronModifier(ModifierCore, FillColor, BorderColor, BorderThickness, Skew, FirstFlat, Direction, Width, Height, Margin, horizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    public ChevronModifier WithMargin(ModableValue<Thickness> margin)
    {
        return new ChevronModifier(ModifierCore, FillColor, BorderColor, BorderThickness, Skew, FirstFlat, Direction, Width, Height, margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    /// <inheritdoc />
    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        // Returns IModifier to match the interface; the remaining settings are carried over
        // unchanged.
        return new ChevronModifier(modifierCore, FillColor, BorderColor, BorderThickness, Skew, FirstFlat, Direction, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    /// <summary>
    /// A negative skew value makes the constructor throw ArgumentOutOfRangeException.
    /// </summary>
    public ChevronModifier WithSkew(ModableValue<double> skew)
    {
        return new ChevronModifier(ModifierCore, FillColor, BorderColor, BorderThickness, skew, FirstFlat, Direction, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    public ChevronModifier WithVerticalAlignment(ModableValue<VerticalAlignment> verticalAlignment)
    {
        return new ChevronModifier(ModifierCore, FillColor, BorderColor, BorderThickness, Skew, FirstFlat, Direction, Width, Height, Margin, HorizontalAlignment, verticalAlignment, FontSettingsContainer);
    }

    /// <summary>
    /// Width keeps its SizeSettingMode; Apply writes it only when that mode is not Inherit.
    /// </summary>
    public ChevronModifier WithWidth(ModableValue<double, SizeSettingMode> width)
    {
        return new ChevronModifier(ModifierCore, FillColor, BorderColor, BorderThickness, Skew, FirstFlat, Direction, width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);
    }

    // Serialization
    public sealed class Serializer : CompositeSerializer<ChevronModifier>
    {
        /// <summary>
        /// Members are registered by slot number, and the numbers are what identify stored data.
        /// Slots 1, 3, 6 and 7 are migration-only old layouts that Migrate maps onto current
        /// members.
        /// </summary>
        protected override void Configure()
        {
            SkipConstructor = true;

            // The modifier core goes in slot 0.
            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            // Slot 1 holds the old plain fill colour; Migrate converts it into the colour pointer
            // in slot 14.
            RegisterMigration<ModableValue<Color>>(1);
            RegisterMember<ModableValue<double>>(2, nameof(Skew));
            // Slot 3 holds the old fill mode and is read only during migration.
            RegisterMigration<ModableValue<FillMode>>(3);
            RegisterMember<ModableValue<double, SizeSettingMode>>(4, nameof(Width));
            RegisterMember<ModableValue<double, SizeSettingMode>>(5, nameof(Height));
            // Slot 6 holds the old plain border colour, converted into slot 15.
            RegisterMigration<ModableValue<Color>>(6);
            // Slot 7 holds the old thickness mode, which Migrate turns into a number in slot 12.
            RegisterMigration<ModableValue<BorderThicknessMode>>(7);
            RegisterMember<bool>(8, nameof(FirstFlat));
            RegisterMember<ModableValue<Thickness>>(9, nameof(Margin));
            RegisterMember<ModableValue<HorizontalAlignment>>(10, nameof(HorizontalAlignment));
            RegisterMember<ModableValue<VerticalAlignment>>(11, nameof(VerticalAlignment));
            // Slot 12 holds the numeric thickness; when it is present, Migrate skips the old-mode
            // conversion.
            RegisterMember<double>(12, nameof(BorderThickness));
            RegisterMember<FontSettingsContainer>(13, nameof(FontSettingsContainer));
            RegisterMember<ModableValue<IColorPointer>>(14, nameof(FillColor));
            RegisterMember<ModableValue<IColorPointer>>(15, nameof(BorderColor));
            RegisterMember<ShapeDirection>(16, nameof(Direction));
        }

        /// <summary>
        /// Order matters here: slot 1 may be overwritten with transparent and slot 6 given its
        /// fallback before ColorPointerMigrator copies them into slots 14 and 15.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // Data stored without these slots gets the same defaults that Default uses.
            message.SetMigrationDefaultValue(8, false);
            message.SetMigrationDefaultValue(9, s_defaultMargin);

            message.SetMigrationDefaultValue(10, s_defaultAligmentHorizontal);
            message.SetMigrationDefaultValue(11, s_defaultAligmentVertical);


            // The old modes are converted only when no numeric thickness was stored.
            if (!message.IsExplicitlySet(12))
            {
                // Starting values: zero thickness and a manual black border colour.
                double migratedBorderThickness = c_defaultBorderThickness;
                ModableValue<Color> migratedBorderColor = ModableValue<Color>.Manual(Colors.Black);

                // An old fill mode is checked before the old thickness mode. When both are stored,
                // an outline fill mode wins and slot 7 is read only for a solid rule.
                if (message.IsExplicitlySet(3))
                {
                    // Only a manual Outline fill mode changes anything; an inherited or solid fill
                    // mode leaves the starting values in place.
                    ModableValue<FillMode> fillMode = message.GetMemberValue<ModableValue<FillMode>>(3);
                    if (fillMode.Mode == SettingMode.Manual && fillMode.Value == FillMode.Outline)
                    {
                        // An outline becomes a 1.0 border in the old fill colour, and the fill
                        // itself becomes transparent.
                        migratedBorderThickness = 1.0;
                        migratedBorderColor = message.GetMemberValue<ModableValue<Color>>(1);
                        // Slot 1 is rewritten before the slot 1 to 14 colour-pointer migration, so
                        // an outline rule ends with a transparent fill pointer.
                        message.OverwriteValue(1, ModableValue<Color>.Manual(Colors.Transparent));
                    }
                }
                // Example: a solid fill with slot 7 stored leaves thickness at 0.0, so the
                // thickness mode is converted with GetMigratedNumeric. After an outline, thickness
                // is 1.0 and slot 7 is ignored.
                if (migratedBorderThickness == c_defaultBorderThickness && message.IsExplicitlySet(7))
                {
                    // For an old solid rule that had a thickness mode, the mode
                    // is turned into a number. The border color stays on the black fallback unless
                    // slot 6 was stored.
                    migratedBorderThickness = message.GetMemberValue<ModableValue<BorderThicknessMode>>(7).Value.GetMigratedNumeric();
                }

                // This is only a fallback for slot 6, so a stored old border colour takes
                // precedence over the computed one.
                message.SetMigrationDefaultValue(6, migratedBorderColor);
                // Slot 12 is overwritten directly; the branch runs only when slot 12 was not
                // explicitly stored.
                message.OverwriteValue(12, migratedBorderThickness);
            }

            // Older data without font settings gets the shared default container.
            message.SetMigrationDefaultValue(13, s_defaultFontSettings);
            // Old plain fill and border colours become colour-pointer values in slots 14 and 15.
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 1, 14);
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 6, 15);
            // A missing direction falls back to Left, the same as Default.
            message.SetMigrationDefaultValue(16, ShapeDirection.Left);
        }
    }
}
