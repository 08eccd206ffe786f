/*
 * Turns number runs into a rating gauge node and sets that node's display properties, as an
 * immutable modifier. Apply combines the value source's NumberRun constraint with the modifier
 * core's selector and replaces the matching runs with one SyntaxNode. It then targets exactly that
 * node to set z-order from the package's stack index, the colors, the icon count and icon, the
 * margin and the alignments, and bumps the stack index by one. The With methods each return a copy
 * with one argument changed, and IsDataEqual compares every field. The nested Serializer maps
 * numbered member slots, and its Migrate rewrites older slot layouts into the current slots 8 and
 * 11–16.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Serialization.Serializers;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.SyntaxStructure.CalculatedValues;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    /// Represents a modifier that can be applied between a minimum and maximum value
    /// </summary>
    public sealed class RatingGaugeModifier
        : IMinMaxModifier
        , ISyntaxModifier, IValueSourceProvider
    {
        /// <summary>
        /// Every argument except iconKey and iconCount is null-checked and throws
        /// ArgumentNullException. iconCount is stored as given, with no range check.
        /// </summary>
        public RatingGaugeModifier(
            ModifierCore modifierCore,
            ModableValue<IColorPointer> primaryColor,
            ModableValue<IColorPointer> secondaryColor,
            IconKey iconKey,
            int iconCount,
            ModableValue<double> min,
            ModableValue<double> max,
            ModableValue<Thickness> margin,
            ValueSource valueSoruce,
            ModableValue<HorizontalAlignment> horizontalAlignment,
            ModableValue<VerticalAlignment> verticalAlignment)
        {
            ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
            PrimaryColor = primaryColor ?? throw new ArgumentNullException(nameof(primaryColor));
            SecondaryColor = secondaryColor ?? throw new ArgumentNullException(nameof(secondaryColor));
            IconKey = iconKey;
            IconCount = iconCount;
            Min = min ?? throw new ArgumentNullException(nameof(min));
            Max = max ?? throw new ArgumentNullException(nameof(max));
            Margin = margin ?? throw new ArgumentNullException(nameof(margin));
            ValueSource = valueSoruce ?? throw new ArgumentNullException(nameof(valueSoruce));
            HorizontalAlignment = horizontalAlignment ?? throw new ArgumentNullException(nameof(horizontalAlignment));
            VerticalAlignment = verticalAlignment ?? throw new ArgumentNullException(nameof(verticalAlignment));
        }

        /// <summary>
        /// Limits where this modifier can be offered to the cell filter domain.
        /// </summary>
        public FilterDomain AvailableDomains => FilterDomain.Cells;
        public ModableValue<HorizontalAlignment> HorizontalAlignment { get; }
        public int IconCount { get; }
        public IconKey IconKey { get; }
        public AbstractIcons Icon => AbstractIcons.Rating;
        public ModableValue<Thickness> Margin { get; }
        public ModableValue<double> Max { get; }
        public ModableValue<double> Min { get; }
        public ModifierCore ModifierCore { get; }
        public string Name => "Rating gauge";
        public ModableValue<IColorPointer> PrimaryColor { get; }
        public ModableValue<IColorPointer> SecondaryColor { get; }
        public ValueSource ValueSource { get; }
        public ModableValue<VerticalAlignment> VerticalAlignment { get; }

        /// <summary>
        /// These explicit interface members forward to the typed With methods. Callers going
        /// through IMinMaxModifier or IValueSourceProvider get the interface type back, while
        /// direct callers get a RatingGaugeModifier.
        /// </summary>
        IMinMaxModifier IMinMaxModifier.WithMax(ModableValue<double> max) => WithMax(max);
        IMinMaxModifier IMinMaxModifier.WithMin(ModableValue<double> min) => WithMin(min);
        IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource) => WithValueSource(valueSource);

        public ISyntaxPackage Apply(ISyntaxPackage package)
        {
            // Keyed by ModifierCore.Key, this owner goes into the annotation and into every
            // NotificationTrace below, so color or icon resolution failures are reported against
            // this modifier.
            var contextOwner = new ModifierContextOwner(ModifierCore.Key);
            // Bundles Min, Max and IconCount into the calculation that the annotation carries. The
            // values are not evaluated here.
            var ratingMinMax = new RatingMinMaxCalculation(Min, Max, IconCount);
            var dataPointerConstraint = ValueSource.GetConstraint();
            var modifierSelector = ModifierCore.GetSelector();
            // Restricts injection to NumberRun runs that meet the value source's constraint. The
            // AllSelector then pairs this with the modifier core's own selector.
            var constraintSelector = new ConstrainedRunTypeSelector<NumberRun>(dataPointerConstraint);
            var allSelector = new AllSelector(constraintSelector, modifierSelector);
            var dataPointer = ValueSource.GetDataPointer();

            // Only one node instance is created per Apply call, and it is the object later
            // referenced by ExactNodeSelector.
            var node = new SyntaxNode(new RatingGaugeSyntaxAnnotation(
                contextOwner,
                ratingMinMax,
                dataPointer));

            package = package.InjectNode(node, allSelector, InjectionMode.Replace);
            // Set after InjectNode with Replace. Every property call below targets only the
            // injected node, so the z-order, colors, icon and layout never leak onto other nodes
            // in the package.
            var exactSelector = new ExactNodeSelector(node);

            package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, exactSelector);

            // Fill is pushed for both Manual and Automatic modes; only Inherit leaves it
            // untouched. The CreateDefault color is Inherit(Gold), so a fresh gauge sets no fill
            // here.
            if (PrimaryColor.Mode != SettingMode.Inherit)
            {
                // The color pointer is resolved later. If resolution fails, the trace reports
                // "Could not resolve the color" against this modifier's context owner.
                var colorValue = new ColorPropertyValue(PrimaryColor.Value, PropertyOrigin.Modifier);
                package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(
                    colorValue,
                    exactSelector,
                    new NotificationTrace(contextOwner, "Could not resolve the color"));
            }

            // Same Inherit rule as the primary color, applied to SecondaryFillProperty. The
            // default Inherit(LightGray) is likewise skipped.
            if (SecondaryColor.Mode != SettingMode.Inherit)
            {
                var colorValue = new ColorPropertyValue(SecondaryColor.Value, PropertyOrigin.Modifier);
                package = package.SetProperty<SecondaryFillProperty, global::Grunt.Chromatics.Color>(
                    colorValue,
                    exactSelector,
                    new NotificationTrace(contextOwner, "Could not resolve the color"));
            }

            package = package.SetProperty<IconCountProperty, int>(
                IconCount,
                exactSelector,
                PropertyOrigin.Modifier);

            package = package.SetProperty<IconProperty, IconDefinition>(
                new IconPropertyValue(IconKey, PropertyOrigin.Modifier),
                exactSelector,
                new NotificationTrace(contextOwner, "Failed to find the icon used"));

            // Unlike the colors and alignments, margin is applied only in Manual mode, so both
            // Automatic and Inherit leave the margin alone.
            if (Margin.Mode == SettingMode.Manual)
            {
                package = package.SetProperty<MarginProperty, Thickness>(
                    Margin.Value,
                    exactSelector,
                    PropertyOrigin.Modifier);
            }

            // Alignments follow the non-Inherit rule. The defaults Inherit(Center) from
            // s_defaultAligmentHorizontal/Vertical are therefore not written for a default gauge.
            if (HorizontalAlignment.Mode != SettingMode.Inherit)
            {
                package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(
                    HorizontalAlignment.Value,
                    exactSelector,
                    PropertyOrigin.Modifier);
            }

            if (VerticalAlignment.Mode != SettingMode.Inherit)
            {
                package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(
                    VerticalAlignment.Value,
                    exactSelector,
                    PropertyOrigin.Modifier);
            }

            // The ZOrder above was taken from StackIndex before this bump. Advancing it by one
            // here is what gives a later modifier's node a different stack index from this one.
            return package.BumpStackIndex(1);
        }

        /// <summary>
        /// Null or another modifier type fails the `is not` check and returns false. Colors are
        /// compared with Equals, IconKey and IconCount with ==, and all other fields with
        /// IsDataEqual. Every field must match.
        /// </summary>
        public bool IsDataEqual(IModifier other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other is not RatingGaugeModifier typedOther)
            {
                return false;
            }
            return ModifierCore.IsDataEqual(typedOther.ModifierCore) &&
                 PrimaryColor.Equals(typedOther.PrimaryColor) &&
                 SecondaryColor.Equals(typedOther.SecondaryColor) &&
                 IconKey == typedOther.IconKey &&
                 IconCount == typedOther.IconCount &&
                 Min.IsDataEqual(typedOther.Min) &&
                 Max.IsDataEqual(typedOther.Max) &&
                 Margin.IsDataEqual(typedOther.Margin) &&
                 ValueSource.IsDataEqual(typedOther.ValueSource) &&
                 HorizontalAlignment.IsDataEqual(typedOther.HorizontalAlignment) &&
                 VerticalAlignment.IsDataEqual(typedOther.VerticalAlignment);
        }

        /// <summary>
        /// Like each With method, this rebuilds through the constructor, so passing null for a
        /// reference argument throws ArgumentNullException just as construction does.
        /// </summary>
        public RatingGaugeModifier WithHorizontalAlignment(ModableValue<HorizontalAlignment> horizontalAlignment) => new(
            ModifierCore,
            PrimaryColor,
            SecondaryColor,
            IconKey,
            IconCount,
            Min,
            Max,
            Margin,
            ValueSource,
            horizontalAlignment,
            VerticalAlignment);

        /// <summary>
        /// The new count is passed straight through, so it is not validated here either.
        /// </summary>
        public RatingGaugeModifier WithIconCount(int iconCount) => new(
            ModifierCore,
            PrimaryColor,
            SecondaryColor,
            IconKey,
            iconCount,
            Min,
            Max,
            Margin,
            ValueSource,
            HorizontalAlignment,
            VerticalAlignment);

        public RatingGaugeModifier WithIconKey(IconKey iconKey) => new(
            ModifierCore,
            PrimaryColor,
            SecondaryColor,
            iconKey,
            IconCount,
            Min,
            Max,
            Margin,
            ValueSource,
            HorizontalAlignment,
            VerticalAlignment);

        public RatingGaugeModifier WithMargin(ModableValue<Thickness> margin) => new(
            ModifierCore,
            PrimaryColor,
            SecondaryColor,
            IconKey,
            IconCount,
            Min,
            Max,
            margin,
            ValueSource,
            HorizontalAlignment,
            VerticalAlignment);

        /// <summary>
        /// This is also the target of IMinMaxModifier.WithMax. Min is carried over unchanged, with
        /// no comparison against the new max.
        /// </summary>
        public RatingGaugeModifier WithMax(ModableValue<double> max) => new(
            ModifierCore,
            PrimaryColor,
            SecondaryColor,
            IconKey,
            IconCount,
            Min,
            max,
            Margin,
            ValueSource,
            HorizontalAlignment,
            VerticalAlignment);

        /// <summary>
        /// This is the target of IMinMaxModifier.WithMin, and Max is carried over unchanged.
        /// </summary>
        public RatingGaugeModifier WithMin(ModableValue<double> min) => new(
            ModifierCore,
            PrimaryColor,
            SecondaryColor,
            IconKey,
            IconCount,
            min,
            Max,
            Margin,
            ValueSource,
            HorizontalAlignment,
            VerticalAlignment);

        /// <summary>
        /// Returns IModifier rather than RatingGaugeModifier, so callers needing the concrete type
        /// must cast.
        /// </summary>
        public IModifier WithModifierCore(ModifierCore modifierCore) => new RatingGaugeModifier(
            modifierCore,
            PrimaryColor,
            SecondaryColor,
            IconKey,
            IconCount,
            Min,
            Max,
            Margin,
            ValueSource,
            HorizontalAlignment,
            VerticalAlignment);

        public RatingGaugeModifier WithPrimaryColor(ModableValue<IColorPointer> primaryColor) => new(
            ModifierCore,
            primaryColor,
            SecondaryColor,
            IconKey,
            IconCount,
            Min,
            Max,
            Margin,
            ValueSource,
            HorizontalAlignment,
            VerticalAlignment);

        public RatingGaugeModifier WithSecondaryColor(ModableValue<IColorPointer> secondaryColor) => new(
            ModifierCore,
            PrimaryColor,
            secondaryColor,
            IconKey,
            IconCount,
            Min,
            Max,
            Margin,
            ValueSource,
            HorizontalAlignment,
            VerticalAlignment);

        /// <summary>
        /// This is the target of IValueSourceProvider.WithValueSource.
        /// </summary>
        public RatingGaugeModifier WithValueSource(ValueSource valueSource) => new(
            ModifierCore,
            PrimaryColor,
            SecondaryColor,
            IconKey,
            IconCount,
            Min,
            Max,
            Margin,
            valueSource,
            HorizontalAlignment,
            VerticalAlignment);

        public RatingGaugeModifier WithVerticalAlignment(ModableValue<VerticalAlignment> verticalAlignment) => new(
            ModifierCore,
            PrimaryColor,
            SecondaryColor,
            IconKey,
            IconCount,
            Min,
            Max,
            Margin,
            ValueSource,
            HorizontalAlignment,
            verticalAlignment);

        /// <summary>
        /// Inherit mode with Center means Apply writes no horizontal alignment. Migrate reuses the
        /// same instance as the default for slot 12, so old data and new defaults behave alike.
        /// </summary>
        private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal
            = ModableValue<HorizontalAlignment>.Inherit(Dratanor.Elements.Primitives.HorizontalAlignment.Center);

        /// <summary>
        /// Vertical counterpart used by CreateDefault and as the migration default for slot 13.
        /// </summary>
        private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical
            = ModableValue<VerticalAlignment>.Inherit(Dratanor.Elements.Primitives.VerticalAlignment.Center);

        /// <summary>
        /// Both colors start as Inherit, so Apply sets no fills until their mode is changed. Min
        /// and Max are Automatic at 0.0 and 1.0, the value source is ValueSource.Empty, and there
        /// are five icons.
        /// </summary>
        public static RatingGaugeModifier CreateDefault(IconKey iconKey) => new(
            ModifierCore.Create(),
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(global::Grunt.Chromatics.Colors.Gold)),
            ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(global::Grunt.Chromatics.Colors.LightGray)),
            iconKey,
            c_defaultIconCount,
            ModableValue<double>.Automatic(0.0),
            ModableValue<double>.Automatic(1.0),
            MarginModifier.DefaultMargin,
            ValueSource.Empty,
            s_defaultAligmentHorizontal,
            s_defaultAligmentVertical);

        /// <summary>
        /// Icon count used by CreateDefault.
        /// </summary>
        private const int c_defaultIconCount = 5;

        /// <summary>
        /// Members are identified by numeric slots. RegisterMember slots bind to properties, and
        /// the RegisterMigration slots (1, 2, 3, 7, 9 and 10) hold older layouts that Migrate reads
        /// to fill the current slots.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<RatingGaugeModifier>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<ModifierCore>(0, nameof(ModifierCore));
                // Slots 1 and 2 are read in Migrate as the old color and hover color, which feed
                // slots 9 and 10.
                RegisterMigration<global::Grunt.Chromatics.Color>(1);
                RegisterMigration<global::Grunt.Chromatics.Color>(2);
                // The old icon key in slot 3 is converted into slot 16 by IconKeyMigrator.
                RegisterMigration<Key>(3);
                RegisterMember<int>(4, nameof(IconCount));
                RegisterMember<ModableValue<double>>(5, nameof(Min));
                RegisterMember<ModableValue<double>>(6, nameof(Max));
                // The old plain margin in slot 7 is wrapped into slot 11 when slot 11 is absent.
                RegisterMigration<Thickness>(7);
                RegisterMember<ValueSource>(8, nameof(ValueSource));
                // Slots 9 and 10 are intermediate ModableValue<Color> forms. ColorPointerMigrator
                // converts them into the IColorPointer slots 14 and 15.
                RegisterMigration<ModableValue<global::Grunt.Chromatics.Color>>(9);
                RegisterMigration<ModableValue<global::Grunt.Chromatics.Color>>(10);
                RegisterMember<ModableValue<Thickness>>(11, nameof(Margin));
                RegisterMember<ModableValue<HorizontalAlignment>>(12, nameof(HorizontalAlignment));
                RegisterMember<ModableValue<VerticalAlignment>>(13, nameof(VerticalAlignment));
                RegisterMember<ModableValue<IColorPointer>>(14, nameof(PrimaryColor));
                RegisterMember<ModableValue<IColorPointer>>(15, nameof(SecondaryColor));
                RegisterMember<IconKey>(16, nameof(IconKey));
            }

            /// <summary>
            /// Order matters: slots 9 and 10 must get their defaults from 1 and 2 before
            /// ColorPointerMigrator reads 9 and 10. For example, data with only slots 1 and 2 set
            /// gets 9 = Manual(color) and 10 = Manual(hoverColor), which then flow into 14 and 15.
            /// </summary>
            protected override void Migrate(IMigrationMessage message)
            {
                // Old modifiers always had the ValueSource as numeric
                message.SetMigrationDefaultValue(8, ValueSource.Empty);

                var identifier = 1u;
                var hoverColorIdentifier = 2u;
                // Both old colors must be explicitly set. If only one is present, neither slot 9
                // nor slot 10 gets a default from them.
                if (message.IsExplicitlySet(identifier) && message.IsExplicitlySet(hoverColorIdentifier))
                {
                    var primaryColorUniqueID = 9u;
                    var secondaryColorUniqueId = 10u;
                    var color = message.GetMemberValue<global::Grunt.Chromatics.Color>(identifier);
                    var hoverColor = message.GetMemberValue<global::Grunt.Chromatics.Color>(hoverColorIdentifier);
                    message.SetMigrationDefaultValue(primaryColorUniqueID, ModableValue<global::Grunt.Chromatics.Color>.Manual(color));
                    message.SetMigrationDefaultValue(secondaryColorUniqueId, ModableValue<global::Grunt.Chromatics.Color>.Manual(hoverColor));
                }

                // The margin is wrapped as Manual because Apply applies Margin only in Manual
                // mode. A margin migrated from slot 7 therefore still takes effect.
                if (!message.IsExplicitlySet(11))
                {
                    var margin = message.GetMemberValue<Thickness>(7);
                    message.OverwriteValue(11, ModableValue<Thickness>.Manual(margin));
                }

                // Data older than the alignment slots gets Inherit(Center), which Apply skips.
                message.SetMigrationDefaultValue(12, s_defaultAligmentHorizontal);
                message.SetMigrationDefaultValue(13, s_defaultAligmentVertical);

                // migrate colors if not allready done
                ColorPointerMigrator.Migrate<ModableValue<global::Grunt.Chromatics.Color>, ModableValue<IColorPointer>>(message, 9, 14);
                // The secondary color follows the same path, from slot 10 into slot 15.
                ColorPointerMigrator.Migrate<ModableValue<global::Grunt.Chromatics.Color>, ModableValue<IColorPointer>>(message, 10, 15);

                // migrate icon key serialization
                IconKeyMigrator.MigrateKey(message, 3, 16);
            }
        }
    }
}
