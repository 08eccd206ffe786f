/*
 * Defines an immutable modifier that draws an icon into cells, choosing the icon and fill color
 * per condition. Apply builds one image node and sets its z-order, size, margin and alignment. It
 * optionally wraps that node in an adorner beside a text-flow node. It then walks the conditions,
 * injecting the node and setting icon and fill under selectors that combine the modifier's
 * selector with each condition's selector. The nested Serializer maps numbered storage slots to
 * properties and folds older slot layouts into the current placement and icon-color calculation.
 * The With methods return copies that differ in one member, and Default is built lazily on first
 * access.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Grunt.Chromatics;
using Dratanor.Serialization;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using System;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Every member is read-only, so changes go through the With methods, which construct a new
/// instance.
/// </summary>
public sealed class IconModifier : IModifier, IDataEquatable<IModifier>, IModifiableObject, IModifierGraphicsProducer, IValueSourceProvider, ISyntaxModifier, ICalculatedValueProducer<CalculatedValueIconContainer>
{
    /// <summary>
    /// Center/Middle placement used by Default.
    /// </summary>
    private static readonly LayoutPlacementSettings s_defaultAdornerControlContainer
        = new(
            AdornerHorizontalPosition.Center,
            AdornerVerticalPosition.Middle
        );
    /// <summary>
    /// Migrate uses the Value of this and the vertical default as the fallback when an old
    /// alignment slot is missing or not Manual.
    /// </summary>
    private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal
        = ModableValue<HorizontalAlignment>.Inherit(HorizontalAlignment.Center);
    private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical
        = ModableValue<VerticalAlignment>.Inherit(VerticalAlignment.Center);
    /// <summary>
    /// Twelve rectangle graphical units, stored in Default's width and height; because their mode
    /// is Inherit, Apply writes no size until the mode changes.
    /// </summary>
    private static readonly double s_defaultManualValue
        = 12 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle);
    /// <summary>
    /// A 4-unit margin in Inherit mode; Apply writes margins only in Manual mode, so this default
    /// sets no property.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin
        = ModableValue<Thickness>.Inherit(4d);

    public sealed class Serializer
        : CompositeSerializer<IconModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Slot numbers are the stored identity of each value and must stay fixed; slots
            // registered with RegisterMigration (1, 2, 6, 7, 8, 9) map to no property and are read
            // only inside Migrate.
            RegisterMember(0, nameof(ModifierCore));
            RegisterMigration<CalculatedValue<Library.Serializable.References.Key>>(1);
            RegisterMigration<Color>(2);
            RegisterMember(3, nameof(ValueSource));
            RegisterMember(4, nameof(Width));
            RegisterMember(5, nameof(Height));
            RegisterMigration<ModableValue<Color>>(6);
            RegisterMigration<CalculatedValue<Library.Serializable.References.Key>>(7);
            RegisterMigration<ModableValue<HorizontalAlignment>>(8);
            RegisterMigration<ModableValue<VerticalAlignment>>(9);
            RegisterMember(10, nameof(LayoutPlacementSettings));
            RegisterMember(11, nameof(CalculatedValue));
            RegisterMember(12, nameof(Margin));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // An old plain color in slot 2 becomes a Manual ModableValue given as the migration
            // default for the old modable color slot 6.
            if (message.IsExplicitlySet(2)) // Color
            {
                message.SetMigrationDefaultValue(6, ModableValue<Color>.Manual(message.GetMemberValue<Color>(2)));
            }

            // Copies the oldest icon calculation forward only when slot 7 has no explicit value,
            // so an explicit slot 7 is never overwritten.
            if (
                message.IsExplicitlySet(1) // Old Icon
                && !message.IsExplicitlySet(7) // New Icon
            )
            {
                message.OverwriteValue(7, message.GetMemberValue<CalculatedValue<Library.Serializable.References.Key>>(1));
            }

            // When no placement was stored, it is rebuilt from the old alignment slots; only
            // Manual alignments count, e.g. horizontal Manual Left with vertical Inherit Top gives
            // Left/Middle.
            if (
                !message.IsExplicitlySet(10) // New Content Placement 
            )
            {
                HorizontalAlignment horizontal = s_defaultAligmentHorizontal.Value;
                if (message.IsExplicitlySet(8) && message.GetMemberValue<ModableValue<HorizontalAlignment>>(8) is var henum && henum.Mode == SettingMode.Manual)
                {
                    horizontal = henum.Value;
                }

                VerticalAlignment vertical = s_defaultAligmentVertical.Value;
                if (message.IsExplicitlySet(9) && message.GetMemberValue<ModableValue<VerticalAlignment>>(9) is var venum && venum.Mode == SettingMode.Manual)
                {
                    vertical = venum.Value;
                }

                // Overload resolution on the alignment types picks the horizontal or vertical
                // FromAlignment.
                LayoutPlacementSettings adornerControlFlow = new(FromAlignment(horizontal), FromAlignment(vertical));
                message.OverwriteValue(10, adornerControlFlow);
            }

            // The separate color and icon calculation are merged into slot 11 only when both old
            // slots are set and no combined calculation exists.
            if (
                message.IsExplicitlySet(6) // Old Color
                && message.IsExplicitlySet(7) // Old Calculation
                && !message.IsExplicitlySet(11) // New Calculated Icon
            )
            {
                var oldColor = message.GetMemberValue<ModableValue<Color>>(6);
                var oldCalculation = message.GetMemberValue<CalculatedValue<Library.Serializable.References.Key>>(7);
                var oldColorPointer = ColorPointerMigrator.Migrate(oldColor);
                // Each old condition keeps its key and criteria; its icon becomes a Manual key
                // converted from the legacy key, and its color an Inherit wrapper around the
                // migrated pointer's value.
                ImmutableArray<CalculatedValueCondition<CalculatedValueIconContainer>> newConditions
                    = oldCalculation.Conditions.Select(x =>
                    {
                        var value = new CalculatedValueIconContainer(
                            ModableValue<IconKey>.Manual(IconKey.FromLegacyKey(x.Value)),
                            ModableValue<IColorPointer>.Inherit(oldColorPointer.Value)
                        );
                        return CalculatedValueCondition<CalculatedValueIconContainer>.Create(x.Key, value, x.Criteria);
                    }).ToImmutableArray();

                // A Manual old color must appear as a Manual color somewhere: it goes on a
                // trailing catch-all condition, e.g. [A(x)] with a manual color becomes [A(x),
                // new(everything, inherited default icon, color)].
                if (oldColor.Mode == SettingMode.Manual)
                {
                    var last = newConditions.LastOrDefault();
                    // LastOrDefault on an empty array yields null, so an empty old calculation
                    // takes the branch that appends the catch-all condition.
                    if (last is not null && last.Criteria is CalculatedValueCriteriaEverything)
                    {
                        newConditions = newConditions.Replace(last, last.WithValue(last.Value.WithColor(oldColorPointer)));
                    }
                    else
                    {
                        newConditions = newConditions.Add(
                            CalculatedValueCondition<CalculatedValueIconContainer>.Create(
                                CalculatedValueConditionKey.CreateUnique(),
                                new CalculatedValueIconContainer(
                                    ModableValue<IconKey>.Inherit(IconRepository.DefaultKey),
                                    oldColorPointer
                                ),
                                CalculatedValueCriteriaEverything.Instance
                            )
                        );
                    }
                }

                // Starts from an empty calculation and replaces its conditions with the migrated
                // list.
                var newCalculation = CalculatedValue<CalculatedValueIconContainer>.Create().WithConditions(newConditions);
                message.OverwriteValue(11, newCalculation);
            }

            // Gives data stored before the margin slot existed the same Inherit margin as Default.
            message.SetMigrationDefaultValue(12, s_defaultMargin);
        }
    }

    /// <summary>
    /// The modifier is offered only for the cell domain.
    /// </summary>
    public Filtering.FilterDomain AvailableDomains => Filtering.FilterDomain.Cells;
    public CalculatedValue<CalculatedValueIconContainer> CalculatedValue { get; }
    public ModableValue<double, SizeSettingMode> Height { get; }
    /// <summary>
    /// Fixed icon representing this modifier kind, independent of the icons it draws.
    /// </summary>
    public AbstractIcons Icon => AbstractIcons.GraphCircularSolid;
    public LayoutPlacementSettings LayoutPlacementSettings { get; }
    public ModableValue<Thickness> Margin { get; }
    public ModifierCore ModifierCore { get; }
    public ValueSource ValueSource { get; }
    public ModableValue<double, SizeSettingMode> Width { get; }

    /// <summary>
    /// Explicit interface implementations forward to the typed With methods, so callers through the
    /// interfaces also receive a new IconModifier.
    /// </summary>
    ICalculatedValueProducer<CalculatedValueIconContainer> ICalculatedValueProducer<CalculatedValueIconContainer>.WithCalculatedValue(
        CalculatedValue<CalculatedValueIconContainer> calculatedValue)
        => WithCalculatedValue(calculatedValue);

    IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource)
        => WithValueSource(valueSource);

    /// <summary>
    /// Left and Right map directly; any other value falls to Center.
    /// </summary>
    private static AdornerHorizontalPosition FromAlignment(HorizontalAlignment a) => a switch
    {
        HorizontalAlignment.Left => AdornerHorizontalPosition.Left,
        HorizontalAlignment.Right => AdornerHorizontalPosition.Right,
        _ => AdornerHorizontalPosition.Center,
    };

    /// <summary>
    /// Top and Bottom map directly; any other value falls to Middle.
    /// </summary>
    private static AdornerVerticalPosition FromAlignment(VerticalAlignment a) => a switch
    {
        VerticalAlignment.Top => AdornerVerticalPosition.Top,
        VerticalAlignment.Bottom => AdornerVerticalPosition.Bottom,
        _ => AdornerVerticalPosition.Middle,
    };

    /// <summary>
    /// Inverse of FromAlignment for the non-adorner path; any other position yields Center.
    /// </summary>
    private HorizontalAlignment FromPosition(AdornerHorizontalPosition p) => p switch
    {
        AdornerHorizontalPosition.Left => HorizontalAlignment.Left,
        AdornerHorizontalPosition.Right => HorizontalAlignment.Right,
        _ => HorizontalAlignment.Center
    };

    /// <summary>
    /// Any position other than Top or Bottom yields Center.
    /// </summary>
    private VerticalAlignment FromPosition(AdornerVerticalPosition p) => p switch
    {
        AdornerVerticalPosition.Top => VerticalAlignment.Top,
        AdornerVerticalPosition.Bottom => VerticalAlignment.Bottom,
        _ => VerticalAlignment.Center,
    };

    /// <summary>
    /// Returns a new package built by chained SetProperty and InjectNode calls; each call's result
    /// replaces the local package, so dropping an assignment would lose that step.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // The owner carries the modifier key into every annotation and notification trace created
        // below.
        ModifierContextOwner owner = new(ModifierCore.Key);

        // The single image node bound to the value source's data pointer; both layout paths reuse
        // this instance.
        SyntaxNode imageNode = new(new IconSyntaxAnnotation(owner, ValueSource.GetDataPointer()));

        var selector = ModifierCore.GetSelector();
        // Targets only this node instance, so the size, margin, alignment, icon and fill settings
        // never reach other nodes.
        var imageNodeSelector = new ExactNodeSelector(imageNode);

        package = package.SetProperty<ZOrderProperty, int>(
            package.StackIndex,
            imageNodeSelector
        );

        // Inherit leaves the width to whatever else defines it; any other mode is written as a
        // ModableLength.
        if (Width.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<WidthProperty, ModableLength>(
                ModableLength.FromModableValue(Width),
                imageNodeSelector,
                PropertyOrigin.Modifier
            );
        }

        if (Height.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<HeightProperty, ModableLength>(
                ModableLength.FromModableValue(Height),
                imageNodeSelector,
                PropertyOrigin.Modifier
            );
        }

        // Only a Manual margin is written; the Inherit default adds nothing.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(
                Margin.Value,
                imageNodeSelector,
                PropertyOrigin.Modifier
            );
        }

        SyntaxNode iconNode;
        // With an adorner, the injected content is the adorner holding the image plus a text-flow
        // node that inherits the data pointer, and placement comes from the adorner settings
        // instead of alignment properties.
        if (LayoutPlacementSettings.UseAdorner)
        {
            AdornerSyntaxAnnotation adorner = new(
                owner,
                AdornedControlSettings.Create(LayoutPlacementSettings)
            );
            iconNode = new(
                adorner, [
                    imageNode,
                    new(
                        new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance)
                    )
                ]
            );
        }
        else
        {
            // Without an adorner the image node alone is injected, and its placement is converted
            // to horizontal and vertical alignment properties.
            iconNode = imageNode;
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(
                FromPosition(LayoutPlacementSettings.HorizontalPosition),
                imageNodeSelector,
                PropertyOrigin.Modifier
            );
            package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(
                FromPosition(LayoutPlacementSettings.VerticalPosition),
                imageNodeSelector,
                PropertyOrigin.Modifier
            );
        }

        ImmutableArray<CalculatedValueCondition<CalculatedValueIconContainer>> conditions = CalculatedValue.Conditions;

        // Conditions are processed from last to first, so the injections and property sets for
        // earlier conditions are issued after those of later ones.
        for (var i = conditions.Length - 1; i >= 0; i--)
        {
            CalculatedValueCondition<CalculatedValueIconContainer> condition = conditions[i];

            // A condition with neither a Manual icon nor a Manual color contributes nothing and is
            // skipped; Default's single condition (Manual icon, Inherit color) is processed but
            // sets no fill.
            if (
                condition.Value.IconKey.Mode != SettingMode.Manual
                && condition.Value.Color.Mode != SettingMode.Manual
            )
            {
                continue;
            }

            // The condition's selector is built against the constraint of the value source that
            // feeds the icon.
            var conditionalSelector = condition.GetSelector(ValueSource.GetConstraint());
            // content selects the image node only where this condition matches, while
            // modifierContentCondition selects the places matched by both the modifier and the
            // condition, where the node is injected with Replace.
            var content = new AllSelector([
                imageNodeSelector,
                conditionalSelector
            ]);
            var modifierContentCondition = new AllSelector([
                selector,
                conditionalSelector
            ]);

            package = package.InjectNode(
                iconNode,
                modifierContentCondition,
                InjectionMode.Replace
            );

            // A condition reached only for its Manual color still needs an icon, so a non-Manual
            // icon falls back to the repository default.
            IconKey iconKey = condition.Value.IconKey.Mode == SettingMode.Manual
                 ? condition.Value.IconKey.Value
                 : IconRepository.DefaultKey;

            package = package.SetProperty<IconProperty, IconDefinition>(
                new IconPropertyValue(
                    iconKey,
                    PropertyOrigin.Modifier
                ),
                content,
                new NotificationTrace(owner, "Failed to get the icon referenced")
            );

            // Fill is written only for a Manual color; otherwise the icon keeps its inherited
            // fill.
            if (condition.Value.Color.Mode == SettingMode.Manual)
            {
                ColorPropertyValue color = new(
                    condition.Value.Color.Value,
                    PropertyOrigin.Modifier
                );

                package = package.SetProperty<FillProperty, Color>(
                    color,
                    content,
                    new NotificationTrace(owner, "Could not resolve color")
                );
            }
        }

        // The ZOrder above was taken from the current StackIndex; advancing it gives the next
        // modifier applied to the package a different index.
        return package.BumpStackIndex();
    }

    /// <summary>
    /// Compares all seven stored members by data rather than by reference; a null or
    /// non-IconModifier argument returns false through the type test.
    /// </summary>
    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not IconModifier m)
        {
            return false;
        }

        return
            ModifierCore.IsDataEqual(m.ModifierCore)
            && CalculatedValue.IsDataEqual(m.CalculatedValue)
            && ValueSource.IsDataEqual(m.ValueSource)
            && Width.IsDataEqual(m.Width)
            && Height.IsDataEqual(m.Height)
            && Margin.IsDataEqual(m.Margin)
            && LayoutPlacementSettings.IsDataEqual(m.LayoutPlacementSettings)
        ;
    }

    /// <summary>
    /// Built on first access through Lazy, so the static field initializers it reads have already
    /// run.
    /// </summary>
    public static IconModifier Default => s_default.Value;
    /// <summary>
    /// Default shows icon index 5 as a Manual key, with an inherited dark gray color, inherited
    /// sizes, the Inherit margin and centered placement.
    /// </summary>
    private static Lazy<IconModifier> s_default
        = new(
            () => new(
                ModifierCore.Create(),
                CalculatedValue<CalculatedValueIconContainer>.Create(
                    new CalculatedValueIconContainer(
                        ModableValue<IconKey>.Manual(IconKey.FromIndex(5)),
                        ModableValue<IColorPointer>.Inherit(ColorPointer.FromRgb(70, 70, 70))
                    )
                ),
                ValueSource.Empty,
                ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
                ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
                s_defaultMargin,
                s_defaultAdornerControlContainer
            )
        );

    /// <summary>
    /// Only the placement settings are null-checked here; every other argument is stored as given.
    /// </summary>
    private IconModifier(
        ModifierCore modifierCore,
        CalculatedValue<CalculatedValueIconContainer> calculatedIcon,
        ValueSource valueSource,
        ModableValue<double, SizeSettingMode> width,
        ModableValue<double, SizeSettingMode> height,
        ModableValue<Thickness> margin,
        LayoutPlacementSettings adornedControlSettings
    )
    {
        LayoutPlacementSettings = adornedControlSettings ?? throw new ArgumentNullException(nameof(adornedControlSettings));
        ModifierCore = modifierCore;
        CalculatedValue = calculatedIcon;
        ValueSource = valueSource;
        Width = width;
        Height = height;
        Margin = margin;
    }

    /// <summary>
    /// Like every With method, copies all other members unchanged, including ModifierCore and its
    /// key.
    /// </summary>
    public IconModifier WithCalculatedValue(CalculatedValue<CalculatedValueIconContainer> value)
        => new(
            ModifierCore,
            value,
            ValueSource,
            Width,
            Height,
            Margin,
            LayoutPlacementSettings
        );

    public IconModifier WithHeight(ModableValue<double, SizeSettingMode> height)
        => new(
            ModifierCore,
            CalculatedValue,
            ValueSource,
            Width,
            height,
            Margin,
            LayoutPlacementSettings
        );

    public IconModifier WithLayoutPlacementSettings(LayoutPlacementSettings settings)
        => new(
            ModifierCore,
            CalculatedValue,
            ValueSource,
            Width,
            Height,
            Margin,
            settings
        );

    public IconModifier WithMargin(ModableValue<Thickness> margin)
        => new(
            ModifierCore,
            CalculatedValue,
            ValueSource,
            Width,
            Height,
            margin,
            LayoutPlacementSettings
        );

    /// <summary>
    /// Returns IModifier instead of IconModifier, so callers needing the concrete type must cast.
    /// </summary>
    public IModifier WithModifierCore(ModifierCore modifierCore)
        => new IconModifier(
            modifierCore,
            CalculatedValue,
            ValueSource,
            Width,
            Height,
            Margin,
            LayoutPlacementSettings
        );

    public IconModifier WithValueSource(ValueSource valueSource)
        => new(
            ModifierCore,
            CalculatedValue,
            valueSource,
            Width,
            Height,
            Margin,
            LayoutPlacementSettings
        );

    /// <summary>
    /// Width is independent of Height; changing one leaves the other's mode and value untouched.
    /// </summary>
    public IconModifier WithWidth(ModableValue<double, SizeSettingMode> width)
        => new(
            ModifierCore,
            CalculatedValue,
            ValueSource,
            width,
            Height,
            Margin,
            LayoutPlacementSettings
        );
}
