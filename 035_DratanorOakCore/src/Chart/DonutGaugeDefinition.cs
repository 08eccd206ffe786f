/*
 * Describes a donut gauge as an immutable set of values: colors, border, arc geometry, corner and
 * fill styles, and label font settings. It turns those values into syntax tree work.
 * CreateSyntaxNode packs the geometry into a DonutGaugeStyle on a new annotated node. Apply writes
 * color and border properties onto a package and can append a label text node styled by the font
 * container. Each With method copies every value into a new instance, so an instance never changes
 * after construction. The nested Serializer stores members under fixed indices, and its Migrate
 * turns older stored fields into the current color pointers, font container and numeric border
 * thickness.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Library.Serializable.Migrators;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Represents a donut gauge definition with arc angles and corner/fill styling.
/// </summary>
public sealed class DonutGaugeDefinition : IGaugeDefinition, IEquatable<DonutGaugeDefinition>
{
    /// <summary>
    /// Shared by Create and by Migrate, so new gauges and older data without any stored border
    /// thickness both end up with a border of 1.0.
    /// </summary>
    private const double c_defaultBorderThickness = 1.0;

    /// <summary>
    /// The default font style
    /// </summary>
    private static readonly ImmutableFontStyle s_defaultFontStyle = default(ImmutableFontStyle).WithWeight(FontWeights.Bold);

    /// <summary>
    /// Creates a new instance of <see cref="DonutGaugeDefinition"/>.
    /// </summary>
    /// <returns>The created element.</returns>
    public static DonutGaugeDefinition Create()
    {
        // Each color is created in the Inherit setting mode, which Apply checks before writing any
        // color; the border thickness has no mode and is always written. The arc starts at -140
        // degrees and sweeps 280, so it ends at 140 and leaves an 80 degree gap of the full
        // circle. A thickness of 0.8 lies inside the documented 0 to 1 range.
        return new DonutGaugeDefinition(
            primaryColor: ModableValue<IColorPointer>.Inherit(ColorPointer.FromRgb(70, 70, 70)),
            secondaryColor: ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Colors.Transparent)),
            borderColor: ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Colors.Black)),
            borderThickness: c_defaultBorderThickness,
            startAngle: -140.0,
            sweepAngle: 280.0,
            thickness: 0.8,
            cornerStyle: DonutCornerStyle.Flat,
            fillMode: DonutFillMode.Normal,
            showLabel: true,
            fontSettingsContainer: FontSettingsContainer.Create());
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DonutGaugeDefinition"/> class.
    /// </summary>
    /// <param name="startAngle">The arc start angle in degrees.</param>
    /// <param name="sweepAngle">The arc sweep angle in degrees.</param>
    /// <param name="thickness">The donut thickness.</param>
    /// <param name="cornerStyle">The corner style.</param>
    /// <param name="fillMode">The fill mode.</param>
    /// <param name="showLabel">Indicates whether the value label should be shown.</param>
    /// <param name="fontSettingsContainer">The container used to resolve the label font settings.</param>
    public DonutGaugeDefinition(
        ModableValue<IColorPointer> primaryColor,
        ModableValue<IColorPointer> secondaryColor,
        ModableValue<IColorPointer> borderColor,
        double borderThickness,
        double startAngle,
        double sweepAngle,
        double thickness,
        DonutCornerStyle cornerStyle,
        DonutFillMode fillMode,
        bool showLabel,
        FontSettingsContainer fontSettingsContainer)
    {
        // Values are stored exactly as given, with no range or null checks, so a thickness outside
        // 0 to 1 or a negative sweep passes straight into the style built by CreateSyntaxNode. The
        // parameters primaryColor and secondaryColor land in FillColor and SecondaryFillColor.
        FillColor = primaryColor;
        SecondaryFillColor = secondaryColor;
        BorderColor = borderColor;
        BorderThickness = borderThickness;
        StartAngle = startAngle;
        SweepAngle = sweepAngle;
        Thickness = thickness;
        CornerStyle = cornerStyle;
        FillMode = fillMode;
        ShowLabel = showLabel;
        FontSettingsContainer = fontSettingsContainer;
    }
    
    /// <summary>
    /// Gets the color for user filled part of the donut.
    /// </summary>
    public ModableValue<IColorPointer> FillColor { get; }

    /// <summary>
    /// Gets the color for suggested filled part of the donut.
    /// </summary>
    public ModableValue<IColorPointer> SecondaryFillColor { get; }

    /// <summary>
    /// Gets the border color of the donut.
    /// </summary>
    public ModableValue<IColorPointer> BorderColor { get; }

    /// <summary>
    /// Gets the border thickness of the donut.
    /// </summary>
    public double BorderThickness { get; }

    /// <summary>
    /// Gets the arc start angle in degrees.
    /// </summary>
    public double StartAngle { get; }

    /// <summary>
    /// Gets the arc sweep angle in degrees.
    /// </summary>
    public double SweepAngle { get; }

    /// <summary>
    /// Gets the donut thickness (0-1).
    /// </summary>
    public double Thickness { get; }

    /// <summary>
    /// Gets the style of corners at arc endpoints.
    /// </summary>
    public DonutCornerStyle CornerStyle { get; }

    /// <summary>
    /// Gets the fill mode of arc display.
    /// </summary>
    public DonutFillMode FillMode { get; }

    /// <summary>
    /// Get the arg icon
    /// </summary>
    public AbstractIcons Icon => AbstractIcons.BiMedal;

    /// <inheritdoc />
    public string Name => "Donut (gauge)";

    /// <summary>
    /// Indicates whether the computed value should be displayed.
    /// </summary>
    public bool ShowLabel { get; }

    /// <summary>
    /// Container for the font applied
    /// </summary>
    public FontSettingsContainer FontSettingsContainer { get; }

    /// <inheritdoc />
    public SyntaxNode CreateSyntaxNode(
        ISyntaxNodeProducer owner,
        ISyntaxLocalCalculation<double> calculation,
        IDataPointer dataPointer,
        int zOrder)
    {
        // Only the five geometry values go into the style. Colors, border and label are not part
        // of the node; Apply adds them later against a selector.
        DonutGaugeStyle donutStyle = new DonutGaugeStyle(
            startAngle: StartAngle,
            sweepAngle: SweepAngle,
            thickness: Thickness,
            cornerStyle: CornerStyle,
            fillMode: FillMode);

        // The definition supplies only the style here; the calculation, data pointer and zOrder
        // given by the caller are passed on to the annotation unchanged.
        return new SyntaxNode(
            annotation: new DonutGaugeSyntaxAnnotation(
                producer: owner,
                calculation: calculation,
                dataPointer: dataPointer,
                zOrder: zOrder,
                donutGaugeStyle: donutStyle));
    }

    /// <inheritdoc />
    public ISyntaxPackage Apply(
        ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        ISyntaxNodeSelector nodeSelector,
        IDataPointer dataPointer)
    {
        // A fill color left in Inherit mode writes nothing, so this definition sets no fill
        // property in that case. Otherwise the pointer is set with Modifier origin on the
        // descendants of the selected nodes, not on the selected nodes themselves. The trace
        // carries the owner and a message for when the pointer cannot be resolved to a color. The
        // result is reassigned to package so that later steps build on it.
        if (this.FillColor.Mode != SettingMode.Inherit)
        {
            ColorPropertyValue fillColorValue = new ColorPropertyValue(
                pointer: this.FillColor.Value,
                origin: PropertyOrigin.Modifier);

            package = package.SetProperty<Dratanor.Oak.Core.SyntaxStructure.Properties.FillProperty, Color>(
                fillColorValue,
                new Dratanor.Oak.Core.SyntaxStructure.Selectors.DescendantsOfSelector(nodeSelector),
                new NotificationTrace(owner, "Could not resolve color"));
        }

        // Same pattern as the fill color, but it targets the secondary fill property, again on the
        // descendants of the selection.
        if (this.SecondaryFillColor.Mode != SettingMode.Inherit)
        {
            ColorPropertyValue fillColorValue = new ColorPropertyValue(
                pointer: this.SecondaryFillColor.Value,
                origin: PropertyOrigin.Modifier);

            package = package.SetProperty<Dratanor.Oak.Core.SyntaxStructure.Properties.SecondaryFillProperty, Color>(
                fillColorValue,
                new Dratanor.Oak.Core.SyntaxStructure.Selectors.DescendantsOfSelector(nodeSelector),
                new NotificationTrace(owner, "Could not resolve color"));
        }

        // Unlike the two fill colors, the border color is set directly on the nodes matched by
        // nodeSelector rather than on their descendants.
        if (this.BorderColor.Mode != SettingMode.Inherit)
        {
            ColorPropertyValue fillColorValue = new ColorPropertyValue(
                pointer: this.BorderColor.Value,
                origin: PropertyOrigin.Modifier);

            package = package.SetProperty<Dratanor.Oak.Core.SyntaxStructure.Properties.BorderColorProperty, Color>(
                fillColorValue,
                nodeSelector,
                new NotificationTrace(owner, "Could not resolve color"));
        }

        package = package.SetProperty<Dratanor.Oak.Core.SyntaxStructure.Properties.BorderThicknessProperty, double>(
            value: this.BorderThickness,
            selector: nodeSelector,
            origin: PropertyOrigin.Modifier);

        // The border thickness step just above runs unconditionally, because BorderThickness is a
        // plain double with no mode. When ShowLabel is false, no text node is added and the font
        // container is never read, so the font settings have no effect on the package.
        if (this.ShowLabel)
        {
            // A new text flow node, bound to the same data pointer, is appended to the selected
            // nodes. The font container is then applied only to descendants of exactly this node.
            // The node is injected before the font container runs because the text selector is
            // built from this node.
            SyntaxNode dataText = new SyntaxNode(
                annotation: new Dratanor.Oak.Core.SyntaxStructure.Annotations.TextFlowSyntaxAnnotation(
                    producer: owner,
                    dataPointer: dataPointer));
            package = package.InjectNode(
                node: dataText,
                selector: nodeSelector,
                mode: Dratanor.Oak.Core.Modification.InjectionMode.Append);

            // Apply font settings container.
            Dratanor.Oak.Core.SyntaxStructure.Selectors.DescendantsOfSelector textSelector = new Dratanor.Oak.Core.SyntaxStructure.Selectors.DescendantsOfSelector(
                innerSelector: new Dratanor.Oak.Core.SyntaxStructure.Selectors.ExactNodeSelector(dataText));
            package = this.FontSettingsContainer.Apply(package, owner, textSelector);
        }

        // With all three colors inherited and ShowLabel false, the only change in the returned
        // package is the border thickness property.
        return package;
    }

    // Data equality helpers
    /// <inheritdoc />
    public bool Equals(DonutGaugeDefinition? other)
    {
        // Reference equality short-circuits the comparison of each field below.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // The Equals(object) override and IsDataEqual both reject null through their type tests,
        // so only direct callers of this overload reach this branch with null.
        if (other is null)
        {
            return false;
        }

        // Doubles are compared with ==, so an instance holding a NaN angle is unequal to a
        // separate copy of itself, while the ReferenceEquals check above still matches it to
        // itself. The fill colors use Equals, while the border color and font container use
        // IsDataEqual. Keep this list of values in step with GetHashCode.
        return this.FillColor.Equals(other.FillColor) &&
               this.SecondaryFillColor.Equals(other.SecondaryFillColor) &&
               this.BorderColor.IsDataEqual(other.BorderColor) &&
               this.BorderThickness == other.BorderThickness &&
               this.StartAngle == other.StartAngle &&
               this.SweepAngle == other.SweepAngle &&
               this.Thickness == other.Thickness &&
               this.CornerStyle == other.CornerStyle &&
               this.FillMode == other.FillMode &&
               this.ShowLabel == other.ShowLabel &&
               this.FontSettingsContainer.IsDataEqual(other.FontSettingsContainer);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is DonutGaugeDefinition other && Equals(other);

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Adds all eleven values in the same order that Equals compares them. HashCode is seeded
        // per process, so the result must not be stored or persisted.
        HashCode hash = new HashCode();
        hash.Add(this.FillColor);
        hash.Add(this.SecondaryFillColor);
        hash.Add(this.BorderColor);
        hash.Add(this.BorderThickness);
        hash.Add(this.StartAngle);
        hash.Add(this.SweepAngle);
        hash.Add(this.Thickness);
        hash.Add(this.CornerStyle);
        hash.Add(this.FillMode);
        hash.Add(this.ShowLabel);
        hash.Add(this.FontSettingsContainer);
        return hash.ToHashCode();
    }

    /// <inheritdoc />
    public bool IsDataEqual(IGaugeDefinition? other)
    {
        // Only another donut gauge can be data-equal; null or any other IGaugeDefinition
        // implementation returns false before Equals runs.
        if (other is not DonutGaugeDefinition d)
        {
            return false;
        }

        return Equals(d);
    }

    /// <inheritdoc />
    public IGaugeDefinition WithFillColor(ModableValue<IColorPointer> fillColor)
    {
        // Each With method builds a new instance that copies the other ten values and leaves this
        // instance untouched. The four methods that implement IGaugeDefinition return the
        // interface type, so the donut type is kept only by WithStartAngle and the donut-specific
        // methods after it.
        return new DonutGaugeDefinition(
            primaryColor: fillColor,
            secondaryColor: this.SecondaryFillColor, 
            borderColor: this.BorderColor,
            borderThickness: this.BorderThickness,
            startAngle: this.StartAngle,
            sweepAngle: this.SweepAngle,
            thickness: this.Thickness,
            cornerStyle: this.CornerStyle,
            fillMode: this.FillMode,
            showLabel: this.ShowLabel,
            fontSettingsContainer: this.FontSettingsContainer);
    }

    /// <inheritdoc />
    public IGaugeDefinition WithSecondaryFillColor(ModableValue<IColorPointer> secondaryFillColor)
    {
        // Replaces only the secondary fill color; the first three arguments are named, so their
        // order here does not matter.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor, 
            secondaryColor: secondaryFillColor,
            borderColor: this.BorderColor,
            borderThickness: this.BorderThickness,
            startAngle: this.StartAngle,
            sweepAngle: this.SweepAngle,
            thickness: this.Thickness,
            cornerStyle: this.CornerStyle,
            fillMode: this.FillMode,
            showLabel: this.ShowLabel,
            fontSettingsContainer: this.FontSettingsContainer);
    }

    /// <inheritdoc />
    public IGaugeDefinition WithBorderColor(ModableValue<IColorPointer> borderColor)
    {
        // Replaces only the border color, which Apply later sets on the selected nodes themselves
        // rather than on their descendants.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor, 
            secondaryColor: this.SecondaryFillColor,
            borderColor: borderColor,
            borderThickness: this.BorderThickness,
            startAngle: this.StartAngle,
            sweepAngle: this.SweepAngle,
            thickness: this.Thickness,
            cornerStyle: this.CornerStyle,
            fillMode: this.FillMode,
            showLabel: this.ShowLabel,
            fontSettingsContainer: this.FontSettingsContainer);
    }

    /// <inheritdoc />
    public IGaugeDefinition WithBorderThickness(double borderThickness)
    {
        // No range check is made here; the new value reaches the BorderThicknessProperty in Apply
        // exactly as given.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor, 
            secondaryColor: this.SecondaryFillColor,
            borderColor: this.BorderColor,
            borderThickness: borderThickness,
            startAngle: this.StartAngle,
            sweepAngle: this.SweepAngle,
            thickness: this.Thickness,
            cornerStyle: this.CornerStyle,
            fillMode: this.FillMode,
            showLabel: this.ShowLabel,
            fontSettingsContainer: this.FontSettingsContainer);
    }

    /// <summary>
    /// Returns a new definition with the specified start angle.
    /// </summary>
    /// <param name="startAngle">The new start angle.</param>
    /// <returns>A new <see cref="DonutGaugeDefinition"/> with the updated value.</returns>
    public DonutGaugeDefinition WithStartAngle(double startAngle)
    {
        // From here on, the geometry arguments are positional, so their order must follow the
        // constructor: start, sweep, thickness, corner style, fill mode, label flag, font
        // container.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor, 
            secondaryColor: this.SecondaryFillColor,
            borderColor: this.BorderColor,
            borderThickness: this.BorderThickness,
            startAngle,
            this.SweepAngle,
            this.Thickness,
            this.CornerStyle,
            this.FillMode,
            this.ShowLabel,
            this.FontSettingsContainer);
    }

    /// <summary>
    /// Returns a new definition with the specified sweep angle.
    /// </summary>
    /// <param name="sweepAngle">The new sweep angle.</param>
    /// <returns>A new <see cref="DonutGaugeDefinition"/> with the updated value.</returns>
    public DonutGaugeDefinition WithSweepAngle(double sweepAngle)
    {
        // The new sweep sits in the sixth position. Swapping it with StartAngle would still
        // compile, because both are doubles.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor, 
            secondaryColor: this.SecondaryFillColor,
            borderColor: this.BorderColor,
            borderThickness: this.BorderThickness,
            this.StartAngle,
            sweepAngle,
            this.Thickness,
            this.CornerStyle,
            this.FillMode,
            this.ShowLabel,
            this.FontSettingsContainer);
    }

    /// <summary>
    /// Returns a new definition with the specified thickness.
    /// </summary>
    /// <param name="thickness">The new thickness.</param>
    /// <returns>A new <see cref="DonutGaugeDefinition"/> with the updated value.</returns>
    public DonutGaugeDefinition WithThickness(double thickness)
    {
        // Thickness is documented as 0 to 1 but is not clamped here or in the constructor.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor,
            secondaryColor: this.SecondaryFillColor,
            borderColor: this.BorderColor,
            borderThickness: this.BorderThickness,
            this.StartAngle,
            this.SweepAngle,
            thickness,
            this.CornerStyle,
            this.FillMode,
            this.ShowLabel,
            this.FontSettingsContainer);
    }

    /// <summary>
    /// Returns a new definition with the specified corner style.
    /// </summary>
    /// <param name="cornerStyle">The new corner style.</param>
    /// <returns>A new <see cref="DonutGaugeDefinition"/> with the updated value.</returns>
    public DonutGaugeDefinition WithCornerStyle(DonutCornerStyle cornerStyle)
    {
        // Only the corner style changes; it reaches rendering through the DonutGaugeStyle created
        // in CreateSyntaxNode.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor,
            secondaryColor: this.SecondaryFillColor,
            borderColor: this.BorderColor,
            borderThickness: this.BorderThickness,
            this.StartAngle,
            this.SweepAngle,
            this.Thickness,
            cornerStyle,
            this.FillMode,
            this.ShowLabel,
            this.FontSettingsContainer);
    }

    /// <summary>
    /// Returns a new definition with the specified fill mode.
    /// </summary>
    /// <param name="fillMode">The new fill mode.</param>
    /// <returns>A new <see cref="DonutGaugeDefinition"/> with the updated value.</returns>
    public DonutGaugeDefinition WithFillMode(DonutFillMode fillMode)
    {
        // Only the fill mode changes; like the corner style, it is carried by the style rather
        // than set as a property in Apply.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor,
            secondaryColor: this.SecondaryFillColor,
            borderColor: this.BorderColor,
            borderThickness: this.BorderThickness,
            this.StartAngle,
            this.SweepAngle,
            this.Thickness,
            this.CornerStyle,
            fillMode,
            this.ShowLabel,
            this.FontSettingsContainer);
    }
    /// <summary>
    /// Returns a new definition with the specified label visibility.
    /// </summary>
    public DonutGaugeDefinition WithShowLabel(bool showLabel)
    {
        // Turning the label off keeps FontSettingsContainer, so turning it back on restores the
        // same label font.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor,
            secondaryColor: this.SecondaryFillColor,
            borderColor: this.BorderColor,
            borderThickness: this.BorderThickness,
            this.StartAngle,
            this.SweepAngle,
            this.Thickness,
            this.CornerStyle,
            this.FillMode,
            showLabel,
            this.FontSettingsContainer);
    }
    /// <summary>
    /// Returns a new definition with the specified collection of font settings.
    /// </summary>
    public DonutGaugeDefinition WithFontSettingsContainer(FontSettingsContainer fontSettingsContainer)
    {
        // Replaces the whole font settings container; Apply reads it only when ShowLabel is true.
        return new DonutGaugeDefinition(
            primaryColor: this.FillColor,
            secondaryColor: this.SecondaryFillColor,
            borderColor: this.BorderColor,
            borderThickness: this.BorderThickness,
            this.StartAngle,
            this.SweepAngle,
            this.Thickness,
            this.CornerStyle,
            this.FillMode,
            this.ShowLabel,
            fontSettingsContainer);
    }

    /// <summary>
    /// Defines the composite serializer for <see cref="DonutGaugeDefinition"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DonutGaugeDefinition>
    {
        /// <summary>
        /// Configures the current instance of the <see cref="Serializer"/>.
        /// </summary>
        protected override void Configure()
        {
            // SkipConstructor lets the serializer create instances without calling the
            // constructor, and the registered members supply the stored values.
            this.SkipConstructor = true;
            // Indices 0 to 5 hold the geometry and the label flag. Stored data depends on these
            // numbers, so an index must never be reused for another meaning.
            this.RegisterMember<double>(0, nameof(DonutGaugeDefinition.StartAngle));
            this.RegisterMember<double>(1, nameof(DonutGaugeDefinition.SweepAngle));
            this.RegisterMember<double>(2, nameof(DonutGaugeDefinition.Thickness));
            this.RegisterMember<DonutCornerStyle>(3, nameof(DonutGaugeDefinition.CornerStyle));
            this.RegisterMember<DonutFillMode>(4, nameof(DonutGaugeDefinition.FillMode));
            this.RegisterMember<bool>(5, nameof(DonutGaugeDefinition.ShowLabel));
            // Indices 6 to 13 are migration-only slots for older formats. Slots 6 to 9 hold a
            // legacy label color, font key, size and style. Slots 10 to 12 hold legacy fill,
            // secondary fill and border colors, and slot 13 holds a border thickness mode. None of
            // them maps to a property, and only Migrate reads them.
            this.RegisterMigration<ModableValue<Color, LinkedColorMode>>(6);
            this.RegisterMigration<ModableValue<Key>>(7);
            this.RegisterMigration<ModableValue<double>>(8);
            this.RegisterMigration<ModableValue<ImmutableFontStyle>>(9);
            this.RegisterMigration<ModableValue<Color>>(10);
            this.RegisterMigration<ModableValue<Color>>(11);
            this.RegisterMigration<ModableValue<Color>>(12);
            this.RegisterMigration<BorderThicknessMode>(13);
            // Indices 14 to 18 are the current forms that Migrate fills from the legacy slots: 14
            // from slots 6 to 9, 15 from slot 13, and 16 to 18 from slots 10 to 12.
            this.RegisterMember<FontSettingsContainer>(14, nameof(DonutGaugeDefinition.FontSettingsContainer));
            this.RegisterMember<double>(15, nameof(DonutGaugeDefinition.BorderThickness));
            this.RegisterMember<ModableValue<IColorPointer>>(16, nameof(DonutGaugeDefinition.FillColor));
            this.RegisterMember<ModableValue<IColorPointer>>(17, nameof(DonutGaugeDefinition.SecondaryFillColor));
            this.RegisterMember<ModableValue<IColorPointer>>(18, nameof(DonutGaugeDefinition.BorderColor));
        }

        /// <inheritdoc />
        protected override void Migrate(IMigrationMessage message)
        {
            // These defaults for the legacy color slots match the inherited fill, transparent
            // secondary and black border colors used by Create. Data written before these colors
            // existed therefore loads with the same colors as a new gauge. They must be set before
            // the conversions at the end of this method read slots 10 to 12.
            message.SetMigrationDefaultValue(10, ModableValue<Color>.Inherit(Color.FromRgb(70, 70, 70)));
            message.SetMigrationDefaultValue(11, ModableValue<Color>.Inherit(Colors.Transparent));
            message.SetMigrationDefaultValue(12, ModableValue<Color>.Inherit(Colors.Black));
            
            // The font container is built only when slot 14 was not stored, so data already in the
            // current format keeps its own container.
            if (!message.IsExplicitlySet(14))
            {
                FontSettingsContainer fontSettingsContainer;
                // Legacy font values are used only if all four slots 6 to 9 are present. For
                // example, data with color, font and size but no style falls back entirely to the
                // defaults below, and the three stored values are dropped.
                if (message.IsExplicitlySet(6) &&
                    message.IsExplicitlySet(7) &&
                    message.IsExplicitlySet(8) &&
                    message.IsExplicitlySet(9))
                {
                    // Use legacy values.
                    ModableValue<Color, LinkedColorMode> legacyColor = message.GetMemberValue<ModableValue<Color, LinkedColorMode>>(6);
                    ModableValue<Key> legacyFont = message.GetMemberValue<ModableValue<Key>>(7);
                    ModableValue<double> legacySize = message.GetMemberValue<ModableValue<double>>(8);
                    ModableValue<ImmutableFontStyle> legacyStyle = message.GetMemberValue<ModableValue<ImmutableFontStyle>>(9);

                    // Color and font key need conversion to a color pointer and a font family key;
                    // size and style keep their types and are passed through as read.
                    ModableValue<IColorPointer, LinkedColorMode> labelColor = Oak.Core.Migrators.ColorPointerMigrator.Migrate(legacyColor);
                    ModableValue<FontFamilyKey> labelFont = Oak.Core.Migrators.FontFamilyKeyMigrator.Migrate(legacyFont);

                    // The four legacy values replace the matching settings on a fresh container,
                    // and every other setting keeps the container's own default.
                    fontSettingsContainer = FontSettingsContainer.Create()
                            .WithFontColor(labelColor)
                            .WithFontKey(labelFont)
                            .WithFontSize(legacySize)
                            .WithFontStyle(legacyStyle);
                }
                else
                {
                    // Use default values.
                    fontSettingsContainer = FontSettingsContainer.Create()
                            .WithFontColor(ModableValue<IColorPointer, LinkedColorMode>.Create(ColorPointer.FromColor(Colors.Black), LinkedColorMode.LinkToPrimary))
                            .WithFontSize(ModableValue<double>.Manual(14))
                            .WithFontStyle(ModableValue<ImmutableFontStyle>.Manual(s_defaultFontStyle));
                }
                
                // Both branches end here. The default branch uses black linked to the primary
                // color, a manual size of 14 and the bold style from s_defaultFontStyle, and it
                // leaves the font key at the container's default.
                message.OverwriteValue(14, fontSettingsContainer);
            }
            
            // Border thickness follows the same pattern. A stored slot 15 wins; otherwise the
            // legacy mode in slot 13 is converted through GetLegacyNumeric. With neither present,
            // the value is 1.0 from c_defaultBorderThickness.
            if (!message.IsExplicitlySet(15))
            {
                double borderThickness = c_defaultBorderThickness;
                if (message.IsExplicitlySet(13))
                {
                    BorderThicknessMode borderThicknessLegacy = message.GetMemberValue<BorderThicknessMode>(13);
                    borderThickness = borderThicknessLegacy.GetLegacyNumeric();
                }

                message.OverwriteValue(15, borderThickness);
            }

            // Runs last so that the defaults set at the top of this method are already in place. A
            // legacy color slot that was never stored is therefore converted from those defaults,
            // turning a plain Color into a color pointer in the current slot.
            message.Migrate<
                ModableValue<Color>,
                ModableValue<IColorPointer>>(10, 16, ColorPointerMigrator.Migrate);
            message.Migrate<
                ModableValue<Color>,
                ModableValue<IColorPointer>>(11, 17, ColorPointerMigrator.Migrate);
            message.Migrate<
                ModableValue<Color>,
                ModableValue<IColorPointer>>(12, 18, ColorPointerMigrator.Migrate);
        }
    }
}
