/*
 * Describes a shape that is drawn behind table cells, and turns those settings into syntax-tree
 * edits. Apply builds a shape node with a nested text-flow node and injects it at the cells the
 * modifier selects. It then writes shape properties onto that node and font settings onto its
 * descendants, and finally bumps the package's stack index. Instances are immutable, so each With
 * method returns a full copy with one field changed. The nested Serializer reads older stored
 * layouts through migration slots and turns them into the current fill colour, border colour and
 * border thickness.
 */
using System.Runtime.CompilerServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    public sealed class ShapeModifier : IModifier, IDataEquatable<IModifier>, IModifiableObject, IModifierGraphicsProducer, ISyntaxModifier
    {
        private const double c_defaultBorderThickness = 0;

        // Defaults.
        private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal = ModableValue<HorizontalAlignment>.Inherit(Dratanor.Elements.Primitives.HorizontalAlignment.Left);
        private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical = ModableValue<VerticalAlignment>.Inherit(Dratanor.Elements.Primitives.VerticalAlignment.Top);
        private static readonly Color s_defaultBorderColor = Colors.Black;
        private static readonly Color s_defaultFillColor = Color.FromRgb(70, 70, 70);
        private static readonly FontSettingsContainer s_defaultFontSettings = FontSettingsContainer.Create();
        /// <summary>
        /// Serves as the manual size held by the default Width and Height, even though both start
        /// in Inherit mode, so switching them to a manual mode has a ready value.
        /// </summary>
        private static readonly double s_defaultManualValue = 12 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle);
        private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4);
        /// <summary>
        /// Built on the first read of Default and reused after that, so every caller shares one
        /// instance; the static fields above it are initialised first because they are declared
        /// earlier.
        /// </summary>
        private static Lazy<ShapeModifier> s_default = new Lazy<ShapeModifier>(() => new ShapeModifier(
            ModifierCore.Create(),
            ShapeType.RoundedRectangle,
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(s_defaultFillColor)),
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(s_defaultBorderColor)),
            c_defaultBorderThickness,
            ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
            ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
            s_defaultMargin,
            s_defaultAligmentHorizontal,
            s_defaultAligmentVertical,
            s_defaultFontSettings
            ));

        private ShapeModifier(
            ModifierCore modifierCore,
            ShapeType shapeType,
            ModableValue<IColorPointer> fill,
            ModableValue<IColorPointer> borderColor,
            double borderThickness,
            ModableValue<double, SizeSettingMode> width,
            ModableValue<double, SizeSettingMode> height,
            ModableValue<Thickness> margin,
            ModableValue<HorizontalAlignment> horizontalAlignment,
            ModableValue<VerticalAlignment> verticalAlignment,
            FontSettingsContainer fontSettingsContainer)
        {
            ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
            FillColor = fill ?? throw new ArgumentNullException(nameof(fill));
            BorderColor = borderColor ?? throw new ArgumentNullException(nameof(borderColor));
            Width = width ?? throw new ArgumentNullException(nameof(width));
            Height = height ?? throw new ArgumentNullException(nameof(height));
            HorizontalAlignment = horizontalAlignment ?? throw new ArgumentNullException(nameof(horizontalAlignment));
            VerticalAlignment = verticalAlignment ?? throw new ArgumentNullException(nameof(verticalAlignment));
            FontSettingsContainer = fontSettingsContainer ?? throw new ArgumentNullException(nameof(fontSettingsContainer));
            BorderThickness = borderThickness;
            ShapeType = shapeType;
            Margin = margin;
        }

        public static ShapeModifier Default => s_default.Value;

        public FilterDomain AvailableDomains => FilterDomain.Cells;
        public ModableValue<IColorPointer> BorderColor { get; }

        public double BorderThickness { get; }

        public ModableValue<IColorPointer> FillColor { get; }

        public FontSettingsContainer FontSettingsContainer { get; }

        public ModableValue<double, SizeSettingMode> Height { get; }
        public ModableValue<HorizontalAlignment> HorizontalAlignment { get; }

        public AbstractIcons Icon => AbstractIcons.Shape;

        public ModableValue<Thickness> Margin { get; }
        public ModifierCore ModifierCore { get; }

        public ShapeType ShapeType { get; }

        public ModableValue<VerticalAlignment> VerticalAlignment { get; }

        public ModableValue<double, SizeSettingMode> Width { get; }

        /// <summary>
        /// Returns a new package rather than changing the one passed in; each step reassigns
        /// package, so a later step sees the earlier edits.
        /// </summary>
        public ISyntaxPackage Apply(ISyntaxPackage package)
        {
            // Every annotation, colour trace and font edit below carries this owner, which is
            // keyed by the modifier's key.
            var owner = new ModifierContextOwner(ModifierCore.Key);

            var shape = new SyntaxNode(
                new ShapeSyntaxAnnotation(owner),
                new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance))
            );

            // Cells are matched only when both the modifier's own selector matches and the column
            // is not a Gantt plot area.
            var notGanttPlotAreaSelector = new NotSelector(new ColumnTypeSelector(DimensionType.GanttPlotArea));
            var exactSelector = new AllSelector(
                ModifierCore.GetSelector(),
                notGanttPlotAreaSelector
            );

            package = package.InjectNode(shape, exactSelector, InjectionMode.Replace);

            // Matches this exact node instance, so later property writes touch only the shape
            // injected above and not shapes from other modifiers.
            var shapeNodeSelector = new ExactNodeSelector(shape);

            package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, shapeNodeSelector);

            package = package.SetProperty<ShapeTypeProperty, ShapeType>(ShapeType, shapeNodeSelector, PropertyOrigin.Modifier);

            // When the fill is Inherit, no fill is written and whatever the tree already resolves
            // stays in effect. Value! assumes a non-Inherit mode always carries a pointer, and the
            // trace reports when the referenced colour cannot be resolved.
            if (FillColor.Mode != SettingMode.Inherit)
            {
                var fill = new ColorPropertyValue(
                    FillColor.Value!,
                    PropertyOrigin.Modifier);
                package = package.SetProperty<FillProperty, Color>(
                    fill,
                    shapeNodeSelector,
                    new NotificationTrace(
                        owner,
                        "Failed to get the color referenced"));
            }

            package = package.SetProperty<BorderThicknessProperty, double>(BorderThickness, shapeNodeSelector, PropertyOrigin.Modifier);
            // Border thickness is always written, so a thickness of 0 still overrides any
            // inherited border width; the border colour, like the fill, is written only outside
            // Inherit mode.
            if (BorderColor.Mode != SettingMode.Inherit)
            {
                var borderColor = new ColorPropertyValue(
                    BorderColor.Value!,
                    PropertyOrigin.Modifier);
                package = package.SetProperty<BorderColorProperty, Color>(
                    borderColor,
                    shapeNodeSelector,
                    new NotificationTrace(
                        owner,
                        "Failed to get the color referenced"));
            }

            // Width and Height use the size-setting mode, and ModableLength converts both the
            // number and its mode, so a non-Inherit size passes to the property with its mode.
            if (Width.Mode != SizeSettingMode.Inherit)
            {
                package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(Width), shapeNodeSelector, PropertyOrigin.Modifier);
            }

            if (Height.Mode != SizeSettingMode.Inherit)
            {
                package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.FromModableValue(Height), shapeNodeSelector, PropertyOrigin.Modifier);
            }

            // Margin is written only in Manual mode, whereas the alignments below are written for
            // every mode except Inherit.
            if (Margin.Mode == SettingMode.Manual)
            {
                package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, shapeNodeSelector, PropertyOrigin.Modifier);
            }

            if (HorizontalAlignment.Mode != SettingMode.Inherit)
            {
                package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Value, shapeNodeSelector, PropertyOrigin.Modifier);
            }

            if (VerticalAlignment.Mode != SettingMode.Inherit)
            {
                package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(VerticalAlignment.Value, shapeNodeSelector, PropertyOrigin.Modifier);
            }

            // Font settings target the shape's descendants, which is the text-flow node, rather
            // than the shape node itself.
            var shapeTextSelector = new DescendantsOfSelector(shapeNodeSelector);

            package = FontSettingsContainer.Apply(package, owner, shapeTextSelector);

            return package.BumpStackIndex();
        }

        /// <summary>
        /// Compares by value rather than by reference, so two separately built modifiers with equal
        /// settings count as equal.
        /// </summary>
        public bool IsDataEqual(IModifier other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Any other modifier type is unequal, and so is null, because the pattern match fails
            // on null.
            if (other is not ShapeModifier obj)
            {
                return false;
            }

            // BorderThickness uses double ==, so a NaN thickness never equals another instance,
            // including one holding NaN.
            return ModifierCore.IsDataEqual(obj.ModifierCore) &&
                   ShapeType == obj.ShapeType &&
                   Width.IsDataEqual(obj.Width) &&
                   Height.IsDataEqual(obj.Height) &&
                   FillColor.IsDataEqual(obj.FillColor) &&
                   BorderColor.IsDataEqual(obj.BorderColor) &&
                   BorderThickness == obj.BorderThickness &&
                   Margin.IsDataEqual(obj.Margin) &&
                   HorizontalAlignment.IsDataEqual(obj.HorizontalAlignment) &&
                   VerticalAlignment.IsDataEqual(obj.VerticalAlignment) &&
                   FontSettingsContainer.IsDataEqual(obj.FontSettingsContainer);
        }

        /// <summary>
        /// Each With method passes all current fields through the private constructor, so the null
        /// checks apply again to the replaced value.
        /// </summary>
        public ShapeModifier WithBorderColor(ModableValue<IColorPointer> borderColor) => new(ModifierCore, ShapeType, FillColor, borderColor, BorderThickness, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);

        public ShapeModifier WithBorderThickness(double borderThickness) => new(ModifierCore, ShapeType, FillColor, BorderColor, borderThickness, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);

        public ShapeModifier WithFillColor(ModableValue<IColorPointer> fillColor) => new(ModifierCore, ShapeType, fillColor, BorderColor, BorderThickness, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);

        public ShapeModifier WithFontSettingsContainer(FontSettingsContainer fontSettingsContainer) => new(ModifierCore, ShapeType, FillColor, BorderColor, BorderThickness, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, fontSettingsContainer);

        public ShapeModifier WithHeight(ModableValue<double, SizeSettingMode> height) => new(ModifierCore, ShapeType, FillColor, BorderColor, BorderThickness, Width, height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);

        public ShapeModifier WithHorizontalAlignment(ModableValue<HorizontalAlignment> horizontalAlignment) => new(ModifierCore, ShapeType, FillColor, BorderColor, BorderThickness, Width, Height, Margin, horizontalAlignment, VerticalAlignment, FontSettingsContainer);

        public ShapeModifier WithMargin(ModableValue<Thickness> margin) => new(ModifierCore, ShapeType, FillColor, BorderColor, BorderThickness, Width, Height, margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);

        /// <summary>
        /// Returns the interface type, unlike its siblings, so callers that hold only an IModifier
        /// can re-key a modifier.
        /// </summary>
        public IModifier WithModifierCore(ModifierCore modifierCore) => new ShapeModifier(modifierCore, ShapeType, FillColor, BorderColor, BorderThickness, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);

        public ShapeModifier WithShapeType(ShapeType shapeType) => new(ModifierCore, shapeType, FillColor, BorderColor, BorderThickness, Width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);

        public ShapeModifier WithVerticalAlignment(ModableValue<VerticalAlignment> verticalAlignment) => new(ModifierCore, ShapeType, FillColor, BorderColor, BorderThickness, Width, Height, Margin, HorizontalAlignment, verticalAlignment, FontSettingsContainer);

        public ShapeModifier WithWidth(ModableValue<double, SizeSettingMode> width) => new(ModifierCore, ShapeType, FillColor, BorderColor, BorderThickness, width, Height, Margin, HorizontalAlignment, VerticalAlignment, FontSettingsContainer);

        /// <summary>
        /// Slots 2 and 5 to 9 are registered as migrations only, so old data stored there is read
        /// while loading but never bound to a property. Slots 10 to 16 hold the current members,
        /// and Migrate fills them from the legacy slots.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<ShapeModifier>
        {
            /// <summary>
            /// Only a single-colour legacy key becomes a Manual colour; any other key type, and
            /// null, returns the caller's fallback unchanged.
            /// </summary>
            private ModableValue<Color> Convert(ILegacyChartColorKey? colorKey, ModableValue<Color> defaultValue)
            {
                if (colorKey is LegacySingleColorKey singleColor)
                {
                    return ModableValue<Color>.Manual(singleColor.Color);
                }
                else
                {
                    return defaultValue;
                }
            }

            protected override void Configure()
            {
                // Because the constructor is skipped, its null checks do not run on deserialised
                // objects, so Migrate must ensure that slots 13 to 16 have values.
                SkipConstructor = true;
                RegisterMember<ModifierCore>(0, nameof(ModifierCore));
                RegisterMember<ShapeType>(1, nameof(ShapeType));
                // Slot numbers are the stored identity of each value; reusing or renumbering one
                // would make older data read into the wrong member.
                RegisterMigration<FillMode>(2);
                RegisterMember<ModableValue<double, SizeSettingMode>>(3, nameof(Width));
                RegisterMember<ModableValue<double, SizeSettingMode>>(4, nameof(Height));
                RegisterMigration<ILegacyChartColorKey>(5);
                RegisterMigration<ILegacyChartColorKey>(6);
                RegisterMigration<BorderThicknessMode>(7);
                RegisterMigration<ModableValue<Color>>(8);
                RegisterMigration<ModableValue<Color>>(9);
                RegisterMember<ModableValue<Thickness>>(10, nameof(Margin));
                RegisterMember<ModableValue<HorizontalAlignment>>(11, nameof(HorizontalAlignment));
                RegisterMember<ModableValue<VerticalAlignment>>(12, nameof(VerticalAlignment));
                RegisterMember<double>(13, nameof(BorderThickness));
                RegisterMember<FontSettingsContainer>(14, nameof(FontSettingsContainer));
                RegisterMember<ModableValue<IColorPointer>>(15, nameof(FillColor));
                RegisterMember<ModableValue<IColorPointer>>(16, nameof(BorderColor));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Stays 0 unless the outline branch or slot 7 sets it, so a layout with neither
                // gets a zero-thickness border at slot 13.
                var border = 0.0;
                // Runs when a legacy fill mode exists but the border colour or the border mode is
                // missing. Example: fill mode Outline, slot 5 a single red key, slot 6 unset.
                // Border becomes the Normal numeric, slot 9 becomes Manual red, slot 8 becomes
                // transparent, and slot 13 later takes that border.
                if (message.IsExplicitlySet(2) && (!message.IsExplicitlySet(6) || !message.IsExplicitlySet(7)))
                {
                    var backgroundColor = ModableValue<Color>.Inherit(s_defaultBorderColor);
                    if (message.GetMemberValue<FillMode>(2) == FillMode.Outline)
                    {
                        border = BorderThicknessMode.Normal.GetMigratedNumeric();
                        backgroundColor = this.Convert(message.GetMemberValue<ILegacyChartColorKey>(5), ModableValue<Color>.Inherit(s_defaultBorderColor));
                        // The outline branch writes a transparent fill to slot 8. Other fill modes
                        // take the fill colour from slot 5 unless slot 8 is already set.
                        message.OverwriteValue(8, ModableValue<Color>.Manual(Colors.Transparent));
                    }
                    else if (!message.IsExplicitlySet(8))
                    {
                        // For a non-outline fill mode, slot 5 supplies the fill unless slot 8
                        // already holds one; a key that is not a single colour yields the
                        // inherited default fill.
                        message.OverwriteValue(8, this.Convert(message.GetMemberValue<ILegacyChartColorKey>(5), ModableValue<Color>.Inherit(s_defaultFillColor)));
                    }

                    // The outline and non-outline paths both write slot 9 here, so this branch
                    // always leaves a border colour in that slot.
                    message.OverwriteValue(9, backgroundColor);
                }
                else if (message.IsExplicitlySet(6) && message.IsExplicitlySet(5) && !message.IsExplicitlySet(9) && !message.IsExplicitlySet(8))
                {
                    // This branch runs only when the first one did not and both legacy colour keys
                    // exist but neither intermediate colour slot does. It sets 8 and 9 as
                    // migration defaults rather than overwriting them.
                    var fillColor = this.Convert(message.GetMemberValue<ILegacyChartColorKey>(5), ModableValue<Color>.Inherit(s_defaultFillColor));
                    var borderColor = this.Convert(message.GetMemberValue<ILegacyChartColorKey>(6), ModableValue<Color>.Inherit(s_defaultBorderColor));
                    message.SetMigrationDefaultValue(8, fillColor);
                    message.SetMigrationDefaultValue(9, borderColor);
                }

                // An explicit slot 7 mode overrides the border value chosen above; for example,
                // fill mode Outline with slot 7 set takes slot 7's numeric instead of Normal's.
                if (!message.IsExplicitlySet(13))
                {
                    if (message.IsExplicitlySet(7))
                    {
                        border = message.GetMemberValue<BorderThicknessMode>(7).GetMigratedNumeric();
                    }

                    message.OverwriteValue(13, border);
                }

                // These members did not exist in older layouts, so a missing value falls back to
                // the same defaults that the Default instance uses.
                message.SetMigrationDefaultValue(10, s_defaultMargin);
                message.SetMigrationDefaultValue(11, s_defaultAligmentHorizontal);
                message.SetMigrationDefaultValue(12, s_defaultAligmentVertical);
                message.SetMigrationDefaultValue(14, s_defaultFontSettings);

                // The current fill pointer is derived from the intermediate colour in slot 8. The
                // throw fires when slot 8 still reports not explicitly set, for example when no
                // fill mode, colour key or slot 8 value was stored.
                if (!message.IsExplicitlySet(15))
                {
                    if (!message.IsExplicitlySet(8))
                    {
                        throw new InvalidOperationException("Cannot migrate when field 8 is not set");
                    }

                    var fillColor = ColorPointerMigrator.Migrate(message.GetMemberValue<ModableValue<Color>>(8));
                    message.OverwriteValue(15, fillColor);
                }

                // Mirrors the fill step for the border pointer, with slot 9 as the source; slot 16
                // is left as is when it was stored directly.
                if (!message.IsExplicitlySet(16))
                {
                    if (!message.IsExplicitlySet(9))
                    {
                        throw new InvalidOperationException("Cannot migrate when field 9 is not set");
                    }

                    var borderColor = ColorPointerMigrator.Migrate(message.GetMemberValue<ModableValue<Color>>(9));
                    message.OverwriteValue(16, borderColor);
                }
            }
        }
    }
}
