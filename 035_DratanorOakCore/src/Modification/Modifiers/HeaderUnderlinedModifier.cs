/*
 * Defines an immutable modifier, available for cells, that adds a line graphic beside text. Apply
 * replaces the nodes picked by the modifier core's selector with a wrapper node holding a line
 * node and a text-flow anchor. It then sets the line's z-order, fill, length and thickness, the
 * wrapper's margin, and the font settings and alignments on text, and finally bumps the stack
 * index. Each ModableValue's mode decides whether its property gets written. The nested serializer
 * reads several stored layouts, and Migrate folds the old color and font members into LineColor
 * and FontSettingsContainer.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System;
using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class HeaderUnderlinedModifier : IModifier, ISyntaxModifier, IModifierGraphicsProducer
{
    /// <summary>
    /// Lazy defers construction until Default is first read, and by then type initialization has
    /// run the static initializers further down. A plain initializer here would run before them and
    /// pass null for the font settings and alignments, which the constructor does not check.
    /// </summary>
    private static readonly Lazy<HeaderUnderlinedModifier> s_default = new(() => new(
        modifierCore: ModifierCore.Create(),
        lineColor: ModableValue<IColorPointer>.Automatic(ColorPointer.FromRgb(70, 70, 70)),
        lineWidth: ModableValue<double>.Manual(100d),
        lineThickness: ModableValue<double>.Manual(1d),
        margin: ModableValue<Thickness>.Inherit((Thickness)4d),
        fontSettingsContainer: s_defaultFontSettings,
        horizontalAlignment: s_defaultHorizontalAlignment,
        verticalAlignment: s_defaultVerticalAlignment));

    /// <summary>
    /// Returns the same instance on every read.
    /// </summary>
    public static HeaderUnderlinedModifier Default => s_default.Value;

    /// <summary>
    /// Sets only size and style, both in Inherit mode. It serves as the font settings of Default
    /// and as the migration fallback when the old font members are incomplete.
    /// </summary>
    private static readonly FontSettingsContainer s_defaultFontSettings = FontSettingsContainer.Create()
        .WithFontSize(ModableValue<double>.Inherit(12))
        .WithFontStyle(ModableValue<ImmutableFontStyle>.Inherit());

    /// <summary>
    /// This alignment and the vertical one below (left and bottom, both Inherit) are shared by
    /// Default and by Migrate for members 10 and 11.
    /// </summary>
    private static readonly ModableValue<HorizontalAlignment> s_defaultHorizontalAlignment = ModableValue<HorizontalAlignment>
        .Inherit(Dratanor.Elements.Primitives.HorizontalAlignment.Left);

    private static readonly ModableValue<VerticalAlignment> s_defaultVerticalAlignment = ModableValue<VerticalAlignment>
        .Inherit(Dratanor.Elements.Primitives.VerticalAlignment.Bottom);

    /// <summary>
    /// Only the core, line color, width and thickness are null-checked; margin, font settings and
    /// alignments are stored as given. Every With method goes through this constructor.
    /// </summary>
    private HeaderUnderlinedModifier(
        ModifierCore modifierCore,
        ModableValue<IColorPointer> lineColor,
        ModableValue<double> lineWidth,
        ModableValue<double> lineThickness,
        ModableValue<Thickness> margin,
        FontSettingsContainer fontSettingsContainer,
        ModableValue<HorizontalAlignment> horizontalAlignment,
        ModableValue<VerticalAlignment> verticalAlignment)
    {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        LineColor = lineColor ?? throw new ArgumentNullException(nameof(lineColor));
        LineWidth = lineWidth ?? throw new ArgumentNullException(nameof(lineWidth));
        LineThickness = lineThickness ?? throw new ArgumentNullException(nameof(lineThickness));
        Margin = margin;
        FontSettingsContainer = fontSettingsContainer;
        HorizontalAlignment = horizontalAlignment;
        VerticalAlignment = verticalAlignment;
    }

    public FilterDomain AvailableDomains => FilterDomain.Cells;
    public FontSettingsContainer FontSettingsContainer { get; }
    public ModableValue<HorizontalAlignment> HorizontalAlignment { get; }
    public AbstractIcons Icon => AbstractIcons.Understrike;
    public ModableValue<IColorPointer> LineColor { get; }
    public ModableValue<double> LineThickness { get; }
    public ModableValue<double> LineWidth { get; }
    public ModableValue<Thickness> Margin { get; }
    public ModifierCore ModifierCore { get; }
    public ModableValue<VerticalAlignment> VerticalAlignment { get; }

    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // One context owner, built from the core's key, is passed to every annotation created
        // below, to the color notification trace and to the font settings.
        ModifierContextOwner contextOwner = new(ModifierCore.Key);

        SyntaxNode textAnchor = new(new TextFlowSyntaxAnnotation(contextOwner, InheritDataPointer.Instance));
        SyntaxNode lineNode = new(new HeaderUnderlinedGraphicsSyntaxAnnotation(contextOwner));
        HeaderUnderlinedSyntaxAnnotation syntaxModifierNode = new(contextOwner);
        // The wrapper node carries the modifier annotation and has the line node and the text
        // anchor as its children, in that order.
        SyntaxNode syntaxNode = new(syntaxModifierNode, ImmutableList.Create(lineNode, textAnchor));
        // Nodes matched by the core's selector are injected with Replace mode, so the wrapper
        // takes their place.
        ISyntaxNodeSelector modifierSelector = ModifierCore.GetSelector();
        package = package.InjectNode(syntaxNode, modifierSelector, InjectionMode.Replace);

        // Matches only this line node instance. Its z-order is the package's stack index as it
        // stands before BumpStackIndex at the end.
        ExactNodeSelector lineSelector = new(lineNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, lineSelector, PropertyOrigin.Modifier);

        // Manual writes the pointed-to color, with a trace for when the referenced color cannot be
        // got. Automatic binds the fill to the foreground property. Any other mode, such as
        // Inherit, sets no fill at all.
        if (LineColor.Mode == SettingMode.Manual)
        {
            ColorPropertyValue lineColor = new(LineColor.Value, PropertyOrigin.Modifier);
            package = package.SetProperty<FillProperty, Color>(lineColor, lineSelector,
                new NotificationTrace(contextOwner, "Failed to get the color referenced"));
        }
        else if (LineColor.Mode == SettingMode.Automatic)
        {
            package = package.SetProperty<FillProperty, Color>(new PropertyValueBinding<Color, ForegroundProperty>(), lineSelector);
        }

        // Length and thickness are written only in Manual mode; other modes write nothing.
        if (LineWidth.Mode == SettingMode.Manual)
            package = package.SetProperty<AdornerLineLengthProperty, double>(LineWidth.Value, lineSelector, PropertyOrigin.Modifier);

        if (LineThickness.Mode == SettingMode.Manual)
            package = package.SetProperty<AdornerLineThicknessProperty, double>(LineThickness.Value, lineSelector, PropertyOrigin.Modifier);



        // Despite its name, this selects the wrapper node, so the margin is set on the node that
        // holds both the line and the text anchor.
        ExactNodeSelector textAnchorSelector = new(syntaxNode);

        if (Margin.Mode == SettingMode.Manual)
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, textAnchorSelector, PropertyOrigin.Modifier);

        // Combines a text-domain filter with the core selector; the font settings and both
        // alignments below are applied through it.
        AllSelector textSelector = new(
            new FilterDomainSelector(FilterDomain.Text),
            ModifierCore.GetCoreSelector());

        package = FontSettingsContainer.Apply(package, contextOwner, textSelector);

        // Unlike the line settings, alignments are written for any mode but Inherit, so Automatic
        // also writes its Value.
        if (HorizontalAlignment.Mode != SettingMode.Inherit)
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Value, textSelector, PropertyOrigin.Modifier);

        if (VerticalAlignment.Mode != SettingMode.Inherit)
            package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(VerticalAlignment.Value, textSelector, PropertyOrigin.Modifier);

        // Hands on the package with its stack index bumped for whatever is applied next.
        return package.BumpStackIndex();
    }

    /// <summary>
    /// Compares settings, not identity. Null or another modifier type gives false; otherwise all
    /// eight members are compared with IsDataEqual, stopping at the first difference.
    /// </summary>
    public bool IsDataEqual(IModifier? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        HeaderUnderlinedModifier? obj = other as HeaderUnderlinedModifier;
        if (obj is null)
            return false;

        return ModifierCore.IsDataEqual(obj.ModifierCore)
            && LineColor.IsDataEqual(obj.LineColor)
            && LineWidth.IsDataEqual(obj.LineWidth)
            && LineThickness.IsDataEqual(obj.LineThickness)
            && Margin.IsDataEqual(obj.Margin)
            && FontSettingsContainer.IsDataEqual(obj.FontSettingsContainer)
            && HorizontalAlignment.IsDataEqual(obj.HorizontalAlignment)
            && VerticalAlignment.IsDataEqual(obj.VerticalAlignment);
    }

    /// <summary>
    /// Each With method copies every other member and swaps in one, so the constructor's null
    /// checks apply to the new value.
    /// </summary>
    public HeaderUnderlinedModifier WithFontSettingsContainer(FontSettingsContainer fontSettingsContainer) =>
        new(ModifierCore, LineColor, LineWidth, LineThickness, Margin, fontSettingsContainer, HorizontalAlignment, VerticalAlignment);

    public HeaderUnderlinedModifier WithHorizontalAlignment(ModableValue<HorizontalAlignment> horizontalAlignment) =>
        new(ModifierCore, LineColor, LineWidth, LineThickness, Margin, FontSettingsContainer, horizontalAlignment, VerticalAlignment);

    public HeaderUnderlinedModifier WithLineColor(ModableValue<IColorPointer> lineColor) =>
        new(ModifierCore, lineColor, LineWidth, LineThickness, Margin, FontSettingsContainer, HorizontalAlignment, VerticalAlignment);

    public HeaderUnderlinedModifier WithLineThickness(ModableValue<double> lineThickness) =>
        new(ModifierCore, LineColor, LineWidth, lineThickness, Margin, FontSettingsContainer, HorizontalAlignment, VerticalAlignment);

    /// <summary>
    /// The argument, whatever its name, replaces LineWidth.
    /// </summary>
    public HeaderUnderlinedModifier WithLineWidth(ModableValue<double> borderWidthFraction) =>
        new(ModifierCore, LineColor, borderWidthFraction, LineThickness, Margin, FontSettingsContainer, HorizontalAlignment, VerticalAlignment);

    public HeaderUnderlinedModifier WithMargin(ModableValue<Thickness> margin) =>
        new(ModifierCore, LineColor, LineWidth, LineThickness, margin, FontSettingsContainer, HorizontalAlignment, VerticalAlignment);

    /// <summary>
    /// Returns IModifier rather than the concrete type, but builds the same kind of copy.
    /// </summary>
    public IModifier WithModifierCore(ModifierCore modifierCore) =>
        new HeaderUnderlinedModifier(modifierCore, LineColor, LineWidth, LineThickness, Margin, FontSettingsContainer, HorizontalAlignment, VerticalAlignment);

    public HeaderUnderlinedModifier WithVerticalAlignment(ModableValue<VerticalAlignment> verticalAlignment) =>
        new(ModifierCore, LineColor, LineWidth, LineThickness, Margin, FontSettingsContainer, HorizontalAlignment, verticalAlignment);

    public sealed class Serializer : CompositeSerializer<HeaderUnderlinedModifier>
    {
        protected override void Configure()
        {
            // Indices 1 and 4 to 7 are registered only as migration types and are bound to no
            // property. The bound members are 0, 2, 3 and 8 to 12.
            SkipConstructor = true;

            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            // migrate from ModableValue<Color> to ModableValue<IColorPointer> (member 12)
            RegisterMigration<ModableValue<Color>>(1);
            RegisterMember<ModableValue<double>>(2, nameof(LineWidth));
            RegisterMember<ModableValue<double>>(3, nameof(LineThickness));
            // migrate from ModableValue<Color> ModableValue<Key> ModableValue<double> ModableValue<ImmutableFontStyle>
            // to FontSettingsContainer
            RegisterMigration<ModableValue<Color>>(4);
            RegisterMigration<ModableValue<Key>>(5);
            RegisterMigration<ModableValue<double>>(6);
            RegisterMigration<ModableValue<ImmutableFontStyle>>(7);

            RegisterMember<ModableValue<Thickness>>(8, nameof(Margin));
            RegisterMember<FontSettingsContainer>(9, nameof(FontSettingsContainer));
            RegisterMember<ModableValue<HorizontalAlignment>>(10, nameof(HorizontalAlignment));
            RegisterMember<ModableValue<VerticalAlignment>>(11, nameof(VerticalAlignment));
            // migrated from ModableValue<Color> (member 1)
            RegisterMember<ModableValue<IColorPointer>>(12, nameof(LineColor));
        }

        /// <summary>
        /// Defaults for the margin and both alignments match those of Default. Member 9 is filled
        /// only when it was not explicitly set: from members 4 to 7 if all four are set, otherwise
        /// from the default font settings. Member 1's color is then carried into member 12 by
        /// ColorPointerMigrator.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // member 8
            message.SetMigrationDefaultValue(8u, ModableValue<Thickness>.Inherit((Thickness)4d));

            // member 10
            message.SetMigrationDefaultValue(10u, s_defaultHorizontalAlignment);
            // member 11
            message.SetMigrationDefaultValue(11u, s_defaultVerticalAlignment);

            // member 9
            if (message.IsExplicitlySet(9) == false)
            {
                // member 4
                // member 5
                // member 6
                // member 7
                if (message.IsExplicitlySet(4) && message.IsExplicitlySet(5) && message.IsExplicitlySet(6) && message.IsExplicitlySet(7))
                {
                    // member 4
                    ModableValue<Color> oldColor = message.GetMemberValue<ModableValue<Color>>(4);
                    // member 5
                    ModableValue<FontFamilyKey> fontFamilyKey = FontFamilyKeyMigrator.Migrate(message.GetMemberValue<ModableValue<Key>>(5));
                    // member 6
                    ModableValue<double> fontSize = message.GetMemberValue<ModableValue<double>>(6);
                    // member 7
                    ModableValue<ImmutableFontStyle> fontStyle = message.GetMemberValue<ModableValue<ImmutableFontStyle>>(7);

                    // Automatic and Manual carry over unchanged, and any other old mode becomes
                    // LinkedColorMode.Inherit.
                    LinkedColorMode linkedColorMode = oldColor.Mode switch
                    {
                        SettingMode.Automatic => LinkedColorMode.Automatic,
                        SettingMode.Manual => LinkedColorMode.Manual,
                        _ => LinkedColorMode.Inherit
                    };

                    // The pointer is built from the old color value in every mode, so a non-manual
                    // entry keeps its stored color alongside the mapped mode.
                    ColorPointer colorPointer = ColorPointer.FromColor(oldColor.Value);
                    ModableValue<IColorPointer, LinkedColorMode> fontColor = ModableValue<IColorPointer, LinkedColorMode>
                        .Create(colorPointer, linkedColorMode);

                    // Unlike the default settings, this container takes color, font key, size and
                    // style all from the stored members, with the key passed through
                    // FontFamilyKeyMigrator.
                    FontSettingsContainer settingsContainer = FontSettingsContainer.Create()
                        .WithFontColor(fontColor)
                        .WithFontKey(fontFamilyKey)
                        .WithFontSize(fontSize)
                        .WithFontStyle(fontStyle);

                    // Writes the built container into member 9, which was not explicitly set.
                    message.OverwriteValue(9, settingsContainer);
                }
                else
                {
                    // If any of members 4 to 7 is not explicitly set, none of them is used, and
                    // member 9 falls back to size 12 and a style in Inherit mode.
                    message.OverwriteValue(9, s_defaultFontSettings);
                }
            }

            // member 8
            message.SetMigrationDefaultValue(8u, ModableValue<Thickness>.Inherit((Thickness)4d));
            // member 10
            message.SetMigrationDefaultValue(10u, s_defaultHorizontalAlignment);
            // member 11
            message.SetMigrationDefaultValue(11u, s_defaultVerticalAlignment);

            // member 12
            // member 1
            ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 1, 12);
        }
    }
}
