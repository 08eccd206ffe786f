/*
 * Describes how a bar gauge looks: primary, secondary and border colors, border thickness, corner
 * radius, label placement and font settings, held as immutable values. CreateSyntaxNode builds the
 * bar node itself, and Apply then adds the styling to a syntax package by chaining package
 * updates, each feeding the next. The nested Serializer reads stored members by numeric id and
 * upgrades older layouts (bool flags, plain Color values, a border thickness mode) into the
 * current members. The With methods return a new copy with one value replaced.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Bar gauge definition.
/// </summary>
public sealed class BarGaugeDefinition : IGaugeDefinition, IEquatable<BarGaugeDefinition>
{
    public IBarGaugeLabelPlacement BarGaugeLabelPlacement { get; }
    public ModableValue<IColorPointer> BorderColor { get; }
    public double BorderThickness { get; }
    public double CornerRadius { get; }
    public ModableValue<IColorPointer> FillColor { get; }
    public FontSettingsContainer FontSettingsContainer { get; }

    public AbstractIcons Icon => AbstractIcons.ProgressBar;
    public string Name => "Bar (gauge)";
    public ModableValue<IColorPointer> SecondaryFillColor { get; }

    /// <summary>
    /// Used both by Create and by migration when a stored definition has no usable thickness.
    /// </summary>
    private const double c_defaultBorderThickness = 1d;

    private ISyntaxPackage AddSecondaryTextFlowNode(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector nodeSelector, IDataPointer dataPointer)
    {
        // Only the two follow placements get a secondary text node; any other placement returns
        // the package unchanged.
        switch (BarGaugeLabelPlacement)
        {
            // The text node is wrapped in a parent carrying TextFlowGraphicsAnnotation and
            // appended under the nodes matched by nodeSelector.
            // SetSecondaryTextFlowNodeFillProperty later finds that wrapper by its annotation
            // type.
            case BarGaugeLabelPlacementRightFollow:
            case BarGaugeLabelPlacementLeftFollow:
                // Create syntax for the secondary value text
                var node = SyntaxNode.Create(new SyntaxStructure.Annotations.TextFlowSyntaxAnnotation(owner, dataPointer));

                package = package.InjectNode(
                    SyntaxNode.Create(new SyntaxStructure.Annotations.TextFlowGraphicsAnnotation(owner, true), ImmutableList.Create(node)),
                    nodeSelector,
                    InjectionMode.Append
                );

                break;
            default:

                break;
        }
        return package;
    }

    private ISyntaxPackage SetSecondaryTextFlowNodeFillProperty(ISyntaxPackage package, ISyntaxNodeSelector nodeSelector)
    {
        // Combines an annotation-type test with a descendant test, so it targets the text flow
        // wrappers under this gauge. The binding below makes their FillProperty follow the
        // SecondaryFillProperty of the nearest ancestor with IFractionGraphicsSyntaxAnnotation, so
        // the secondary text takes the secondary fill color resolved there. With a placement that
        // adds no wrapper, this step adds nothing of its own.
        var fractionSelector =
            new SyntaxStructure.Selectors.AllSelector(
                new SyntaxStructure.Selectors.AnnotationTypeSelector<SyntaxStructure.Annotations.TextFlowGraphicsAnnotation>(),
                new SyntaxStructure.Selectors.DescendantsOfSelector(nodeSelector)
            );

        // Use the fraction graphics node as the resolution origin to be able to reach the antecedent
        var secondaryFillBinding =
            SyntaxStructure.PropertyValueBinding
            .RelativePath<Color, SyntaxStructure.Properties.SecondaryFillProperty>(
                new SyntaxStructure.Values.SyntaxNodePaths.AncestorRelativeNodePath<SyntaxStructure.Annotations.IFractionGraphicsSyntaxAnnotation>());

        package = package.SetProperty<SyntaxStructure.Properties.FillProperty, Color>(
            secondaryFillBinding,
            fractionSelector
        );

        return package;
    }

    /// <summary>
    /// Stores the arguments as given, with no checks. primaryColor becomes FillColor and
    /// secondaryColor becomes SecondaryFillColor.
    /// </summary>
    public BarGaugeDefinition(ModableValue<IColorPointer> primaryColor, ModableValue<IColorPointer> secondaryColor, ModableValue<IColorPointer> borderColor, double cornerRadius, double borderThickness, IBarGaugeLabelPlacement barGaugeLabelPlacement, FontSettingsContainer fontSettingsContainer)
    {
        FillColor = primaryColor;
        SecondaryFillColor = secondaryColor;
        BorderColor = borderColor;
        CornerRadius = cornerRadius;
        BorderThickness = borderThickness;
        BarGaugeLabelPlacement = barGaugeLabelPlacement;

        FontSettingsContainer = fontSettingsContainer;
    }

    /// <summary>
    /// Defaults: dark grey (70, 70, 70) fill, transparent secondary fill and black border. All
    /// three are in Inherit mode, so Apply writes no color properties for them until they are
    /// changed. Corner radius is 0, thickness is 1, there is no label and the font settings are the
    /// defaults.
    /// </summary>
    public static BarGaugeDefinition Create()
    {
        return new BarGaugeDefinition(
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromRgb(70, 70, 70)),
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Colors.Transparent)),
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Colors.Black)),
            cornerRadius: 0,
            borderThickness: c_defaultBorderThickness,
            barGaugeLabelPlacement: BarGaugeLabelPlacementNone.Instance,
            fontSettingsContainer: FontSettingsContainer.Create()
        );
    }

    /// <summary>
    /// The bar node carries only the calculation, data pointer, z-order, label placement and corner
    /// radius. Colors, thickness and fonts reach it later through Apply.
    /// </summary>
    public SyntaxNode CreateSyntaxNode(ISyntaxNodeProducer owner, SyntaxStructure.ISyntaxLocalCalculation<double> calculation, SyntaxStructure.IDataPointer dataPointer, int zOrder)
    {
        return new SyntaxNode(new BarGaugeSyntaxAnnotation(owner, calculation, dataPointer, zOrder, BarGaugeLabelPlacement, CornerRadius));
    }

    /// <summary>
    /// The secondary text node is added first, so the descendant selectors used for colors, the
    /// text fill binding, the label placement and the fonts can all reach it.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector nodeSelector, IDataPointer dataPointer)
    {
        // Add secondary text flow node
        package = AddSecondaryTextFlowNode(package, owner, nodeSelector, dataPointer);

        // A color in Inherit mode is skipped, which leaves whatever value comes from elsewhere.
        // Any other mode writes the color to every descendant of nodeSelector with Modifier
        // origin, and the trace reports a color that cannot be resolved.
        if (FillColor.Mode != SettingMode.Inherit)
            package = package.SetProperty<SyntaxStructure.Properties.FillProperty, Color>(
                new SyntaxStructure.ColorPropertyValue(FillColor.Value, SyntaxStructure.PropertyOrigin.Modifier),
                new SyntaxStructure.Selectors.DescendantsOfSelector(nodeSelector),
                new SyntaxStructure.NotificationTrace(owner, "Could not resolve color", null)
            );

        if (SecondaryFillColor.Mode != SettingMode.Inherit)
            package = package.SetProperty<SyntaxStructure.Properties.SecondaryFillProperty, Color>(
                new SyntaxStructure.ColorPropertyValue(SecondaryFillColor.Value, SyntaxStructure.PropertyOrigin.Modifier),
                new SyntaxStructure.Selectors.DescendantsOfSelector(nodeSelector),
                new SyntaxStructure.NotificationTrace(owner, "Could not resolve color", null)
            );

        // Unlike the fill colors, the border color goes onto the nodes matched by nodeSelector
        // themselves, the same target as the border thickness set next.
        if (BorderColor.Mode != SettingMode.Inherit)
            package = package.SetProperty<SyntaxStructure.Properties.BorderColorProperty, Color>(
                new SyntaxStructure.ColorPropertyValue(BorderColor.Value, SyntaxStructure.PropertyOrigin.Modifier),
                nodeSelector,
                new SyntaxStructure.NotificationTrace(owner, "Could not resolve color", null)
            );

        package = package.SetProperty<SyntaxStructure.Properties.BorderThicknessProperty, double>(BorderThickness, nodeSelector, SyntaxStructure.PropertyOrigin.StaticFormatting);

        package = SetSecondaryTextFlowNodeFillProperty(package, nodeSelector);

        package = BarGaugeLabelPlacement.Apply(package, owner, nodeSelector);

        // The fonts go to descendants, which include the secondary text node added earlier.
        var fontNodeSelector = new SyntaxStructure.Selectors.DescendantsOfSelector(nodeSelector);
        package = FontSettingsContainer.Apply(package, owner, fontNodeSelector);

        return package;
    }

    /// <summary>
    /// SkipConstructor makes the object get filled member by member through its id instead of
    /// through the constructor. Ids 0 to 5 are older values that only Migrate reads; ids 6 to 12
    /// are the current properties.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<BarGaugeDefinition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Id 1 is the older label flag that Migrate turns into a label placement.
            RegisterMigration<bool>(0u);
            RegisterMigration<bool>(1u);
            // Ids 2, 3 and 4 are the older plain-Color fill, secondary fill and border colors,
            // which Migrate converts into ids 10, 11 and 12.
            RegisterMigration<ModableValue<Color>>(2u);
            RegisterMigration<ModableValue<Color>>(3u);
            RegisterMigration<ModableValue<Color>>(4u);
            RegisterMigration<BorderThicknessMode>(5u);

            RegisterMember<IBarGaugeLabelPlacement>(6u, nameof(BarGaugeLabelPlacement));
            RegisterMember<double>(7u, nameof(CornerRadius));
            RegisterMember<FontSettingsContainer>(8u, nameof(FontSettingsContainer));
            RegisterMember<double>(9u, nameof(BorderThickness));
            RegisterMember<ModableValue<IColorPointer>>(10u, nameof(FillColor));
            RegisterMember<ModableValue<IColorPointer>>(11u, nameof(SecondaryFillColor));
            RegisterMember<ModableValue<IColorPointer>>(12u, nameof(BorderColor));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // These defaults match the colors in Create, so a definition without the old colors
            // converts to the same values a new gauge starts with.
            message.SetMigrationDefaultValue(2u, ModableValue<Color>.Inherit(Color.FromRgb(70, 70, 70)));
            message.SetMigrationDefaultValue(3u, ModableValue<Color>.Inherit(Colors.Transparent));
            message.SetMigrationDefaultValue(4u, ModableValue<Color>.Inherit(Colors.Black));

            // Migrate label placement
            if (!message.IsExplicitlySet(6u) && message.IsExplicitlySet(1u))
            {
                // This runs only when no placement was stored but the old flag was. false becomes
                // None and true becomes LeftAligned.
                var barGaugeLabelPlacement = !message.GetMemberValue<bool>(1u)
                    ? (IBarGaugeLabelPlacement)BarGaugeLabelPlacementNone.Instance
                    : BarGaugeLabelPlacementLeftAligned.Instance;

                message.OverwriteValue(6u, barGaugeLabelPlacement);
            }

            // Migrate BorderThicknessMode to BorderThickness
            if (!message.IsExplicitlySet(9u))
            {
                // When id 9 is absent and no old mode was stored either, the thickness is 1. When
                // a mode was stored, its migrated number is used. If a corner radius above 0 was
                // also stored, for example 4, the mode's legacy number is used instead.
                var borderThickness = c_defaultBorderThickness;
                if (message.IsExplicitlySet(5u))
                {
                    var borderThicknessMode = message.GetMemberValue<BorderThicknessMode>(5u);

                    borderThickness = borderThicknessMode.GetMigratedNumeric();
                    if (message.IsExplicitlySet(7u) && message.GetMemberValue<double>(7u) > 0)
                    {
                        // Legacy behavior for corner radius: if corner radius is set, use the legacy border thickness of the border thickness mode
                        borderThickness = borderThicknessMode.GetLegacyNumeric();
                    }
                }
                // This write means a later load that does find id 9 set skips this block.
                message.OverwriteValue(9u, borderThickness);
            }

            // Set default for corner radius if not set
            message.SetMigrationDefaultValue(7u, 0d);

            // Set default for font settings container
            message.SetMigrationDefaultValue(8u, FontSettingsContainer.Create());

            // Converts each older plain-Color value into the pointer-based member that replaces
            // it: 2 to 10, 3 to 11 and 4 to 12. The defaults set at the top of Migrate serve as
            // the source when the old value was missing.
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 2u, 10u);
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 3u, 11u);
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 4u, 12u);
        }
    }

    /// <summary>
    /// Compares all seven values, using IsDataEqual for the font settings. The doubles are compared
    /// with ==, so a NaN radius or thickness is never equal, even to itself.
    /// </summary>
    public bool Equals(BarGaugeDefinition? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return FillColor.Equals(other.FillColor)
               && SecondaryFillColor.Equals(other.SecondaryFillColor)
               && BorderColor.Equals(other.BorderColor)
               && CornerRadius == other.CornerRadius
               && BorderThickness == other.BorderThickness
               && BarGaugeLabelPlacement.Equals(other.BarGaugeLabelPlacement)
               && FontSettingsContainer.IsDataEqual(other.FontSettingsContainer);
    }

    public override bool Equals(object? obj)
    {
        return obj is BarGaugeDefinition other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(FillColor, SecondaryFillColor, BorderColor, CornerRadius, BorderThickness, BarGaugeLabelPlacement, FontSettingsContainer);
    }

    /// <summary>
    /// Returns false for any other gauge type, even one with matching colors.
    /// </summary>
    public bool IsDataEqual(IGaugeDefinition? other)
    {
        return other is BarGaugeDefinition barGaugeDefinition && Equals(barGaugeDefinition);
    }

    /// <summary>
    /// Each With method copies the other six values unchanged. WithCornerRadius,
    /// WithFontSettingsContainer and WithLabelPlacement return BarGaugeDefinition; the rest return
    /// IGaugeDefinition.
    /// </summary>
    public IGaugeDefinition WithBorderColor(ModableValue<IColorPointer> borderColor)
    {
        return new BarGaugeDefinition(
            FillColor,
            SecondaryFillColor,
            borderColor,
            CornerRadius,
            BorderThickness,
            BarGaugeLabelPlacement,
            FontSettingsContainer
        );
    }

    public IGaugeDefinition WithBorderThickness(double borderThickness)
    {
        return new BarGaugeDefinition(
            FillColor,
            SecondaryFillColor,
            BorderColor,
            CornerRadius,
            borderThickness,
            BarGaugeLabelPlacement,
            FontSettingsContainer
        );
    }

    public BarGaugeDefinition WithCornerRadius(double cornerRadius)
    {
        return new BarGaugeDefinition(
            FillColor,
            SecondaryFillColor,
            BorderColor,
            cornerRadius,
            BorderThickness,
            BarGaugeLabelPlacement,
            FontSettingsContainer
        );
    }

    public IGaugeDefinition WithFillColor(ModableValue<IColorPointer> fillColor)
    {
        return new BarGaugeDefinition(
            fillColor,
            SecondaryFillColor,
            BorderColor,
            CornerRadius,
            BorderThickness,
            BarGaugeLabelPlacement,
            FontSettingsContainer
        );
    }

    public BarGaugeDefinition WithFontSettingsContainer(FontSettingsContainer fontSettingsContainer)
    {
        return new BarGaugeDefinition(
            FillColor,
            SecondaryFillColor,
            BorderColor,
            CornerRadius,
            BorderThickness,
            BarGaugeLabelPlacement,
            fontSettingsContainer
        );
    }

    public BarGaugeDefinition WithLabelPlacement(IBarGaugeLabelPlacement barGaugeLabelPlacement)
    {
        return new BarGaugeDefinition(
            FillColor,
            SecondaryFillColor,
            BorderColor,
            CornerRadius,
            BorderThickness,
            barGaugeLabelPlacement,
            FontSettingsContainer
        );
    }

    public IGaugeDefinition WithSecondaryFillColor(ModableValue<IColorPointer> secondaryFillColor)
    {
        return new BarGaugeDefinition(
            FillColor,
            secondaryFillColor,
            BorderColor,
            CornerRadius,
            BorderThickness,
            BarGaugeLabelPlacement,
            FontSettingsContainer
        );
    }
}
