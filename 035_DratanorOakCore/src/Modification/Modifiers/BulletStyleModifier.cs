/*
 * Holds list-bullet and paragraph-indentation settings for text, each as a ModableValue that
 * carries a mode, and applies them to a syntax package under the modifier core's selector. Apply
 * packs the four list fields into one BlendedListDefinitionValue, which is written only when at
 * least one of them is not Inherit. It then writes each of the four ruler indentations separately
 * when that field's own mode is not Inherit. The With methods copy every field through the private
 * constructor with one field replaced. The nested Serializer stores the nine fields in constructor
 * order.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    public sealed class BulletStyleModifier : IModifier, ISyntaxModifier
    {
        //Static
        public static BulletStyleModifier Default
        {
            get { return s_default.Value; }
        }

        /// <summary>
        /// Shared defaults for Default, each wrapped through ModableValue.Inherit around the value
        /// shown: black for the colour, 100 for the size, Bullet for the style and zero for the
        /// level and every indentation.
        /// </summary>
        private static readonly ModableValue<IColorPointer> s_defaultBulletColor = ModableValue<IColorPointer>.Inherit(
            ColorPointer.FromColor(Colors.Black));
        private static readonly ModableValue<double> s_defaultBulletSize = ModableValue<double>.Inherit(100);
        private static readonly ModableValue<BulletStyle> s_defaultBulletStyle = ModableValue<BulletStyle>.Inherit(Dratanor.Elements.Primitives.BulletStyle.Bullet);
        private static readonly ModableValue<double> s_defaultFirstLineIndentation = ModableValue<double>.Inherit(0);
        private static readonly ModableValue<double> s_defaultHangingIndentation = ModableValue<double>.Inherit(0);
        private static readonly ModableValue<double> s_defaultLeftIndentation = ModableValue<double>.Inherit(0);
        private static readonly ModableValue<int> s_defaultListLevel = ModableValue<int>.Inherit(0);
        private static readonly ModableValue<double> s_defaultRightIndentation = ModableValue<double>.Inherit(0);

        /// <summary>
        /// Created once, on first use of Default. The arguments follow the constructor's parameter
        /// order, not the order in which the static fields are declared.
        /// </summary>
        private static readonly Lazy<BulletStyleModifier> s_default = new Lazy<BulletStyleModifier>(() =>
        {
            return new BulletStyleModifier(ModifierCore.Create(),
                s_defaultBulletStyle,
                s_defaultBulletColor,
                s_defaultBulletSize,
                s_defaultListLevel,
                s_defaultLeftIndentation,
                s_defaultRightIndentation,
                s_defaultFirstLineIndentation,
                s_defaultHangingIndentation);
        });

        //Private constructor
        private BulletStyleModifier(ModifierCore modifierCore,
            ModableValue<BulletStyle> bulletStyle,
            ModableValue<IColorPointer> bulletColor,
            ModableValue<double> bulletSize,
            ModableValue<int> listLevel,
            ModableValue<double> leftIndentation,
            ModableValue<double> rightIndentation,
            ModableValue<double> firstLineIndentation,
            ModableValue<double> hangingIndentation)
        {
            // No argument is checked here. Apply and IsDataEqual read every field, so each must be
            // usable by the time those run.
            ModifierCore = modifierCore;
            BulletStyle = bulletStyle;
            BulletColor = bulletColor;
            BulletSize = bulletSize;
            ListLevel = listLevel;
            LeftIndentation = leftIndentation;
            RightIndentation = rightIndentation;
            FirstLineIndentation = firstLineIndentation;
            HangingIndentation = hangingIndentation;
        }

        //Properties
        public FilterDomain AvailableDomains => FilterDomain.Text;
        public ModableValue<IColorPointer> BulletColor { get; }
        public ModableValue<double> BulletSize { get; }
        public ModableValue<BulletStyle> BulletStyle { get; }
        public ModableValue<double> FirstLineIndentation { get; }
        public ModableValue<double> HangingIndentation { get; }
        public AbstractIcons Icon { get { return AbstractIcons.ListBullets; } }
        public ModableValue<double> LeftIndentation { get; }
        public ModableValue<int> ListLevel { get; }
        public ModifierCore ModifierCore { get; }
        public ModableValue<double> RightIndentation { get; }

        //Methods
        public ISyntaxPackage Apply(ISyntaxPackage package)
        {
            // Taken once from the core and shared by every property written below, so changing the
            // core through WithModifierCore moves all of them together.
            var selector = ModifierCore.GetSelector();

            // List definition
            if (BulletStyle.Mode != SettingMode.Inherit ||
                ListLevel.Mode != SettingMode.Inherit ||
                BulletColor.Mode != SettingMode.Inherit ||
                BulletSize.Mode != SettingMode.Inherit)
            {
                // Reached when any of style, level, colour or size is not Inherit. Inside, a field
                // passes its Value only in Manual mode and null otherwise, so a non-Inherit mode
                // other than Manual still causes the definition to be written with null for that
                // field. Example: with ListLevel Manual 2 and the other three fields Inherit, the
                // call becomes BlendedListDefinitionValue(2, null, null, null, false, Modifier).
                int? listLevel = ListLevel.Mode == SettingMode.Manual
                    ? ListLevel.Value
                    : null;

                BulletStyle? bulletStyle = BulletStyle.Mode == SettingMode.Manual
                    ? BulletStyle.Value
                    : null;

                // IColorPointer is a reference type, so null alone stands for "no colour", while
                // level, style and size use nullable value types.
                IColorPointer bulletColor = BulletColor.Mode == SettingMode.Manual
                    ? BulletColor.Value
                    : null;

                double? bulletSize = BulletSize.Mode == SettingMode.Manual
                    ? BulletSize.Value
                    : null;

                package = package.SetProperty<ListDefinitionProperty, IListDefinition>(
                    new BlendedListDefinitionValue(
                        listLevel,
                        bulletStyle,
                        bulletColor,
                        bulletSize,
                        applyToContinuations: false,
                    origin: PropertyOrigin.Modifier),
                    selector);
            }

            // Indentation
            if (LeftIndentation.Mode != SettingMode.Inherit)
            {
                package = package.SetProperty<RulerLeftIndentationProperty, double>(
                    LeftIndentation.Value,
                    selector,
                    PropertyOrigin.Modifier);
            }

            // Each indentation is written independently, under the same rule as left indentation
            // just above. Unlike the list fields, an indentation passes its Value for any
            // non-Inherit mode, not only for Manual.
            if (RightIndentation.Mode != SettingMode.Inherit)
            {
                package = package.SetProperty<RulerRightIndentationProperty, double>(
                    RightIndentation.Value,
                    selector,
                    PropertyOrigin.Modifier);
            }

            // First-line and hanging indentation go to separate ruler properties. Both can be
            // written in one pass, after left and right, with the shared selector and
            // PropertyOrigin.Modifier.
            if (FirstLineIndentation.Mode != SettingMode.Inherit)
            {
                package = package.SetProperty<RulerFirstLineIndentationProperty, double>(
                    FirstLineIndentation.Value,
                    selector,
                    PropertyOrigin.Modifier);
            }

            if (HangingIndentation.Mode != SettingMode.Inherit)
            {
                package = package.SetProperty<RulerHangingIndentationProperty, double>(
                    HangingIndentation.Value,
                    selector,
                    PropertyOrigin.Modifier);
            }

            // No z-order is written and no stack index is bumped, unlike BorderModifier.Apply.
            // When all eight value fields report Inherit, the package comes back with no property
            // set.
            return package;
        }

        public bool IsDataEqual(IModifier other)
        {
            if (ReferenceEquals(this, other))
                return true;

            var otherModifier = other as BulletStyleModifier;
            if (otherModifier is null)
                return false;

            // Matches only another BulletStyleModifier whose core and all eight ModableValue
            // fields report IsDataEqual. Null and other modifier types give false, and the first
            // mismatch stops the comparison.
            return   ModifierCore.IsDataEqual(otherModifier.ModifierCore)
                      && BulletStyle.IsDataEqual(otherModifier.BulletStyle)
                      && BulletColor.IsDataEqual(otherModifier.BulletColor)
                      && BulletSize.IsDataEqual(otherModifier.BulletSize)
                      && ListLevel.IsDataEqual(otherModifier.ListLevel)
                      && LeftIndentation.IsDataEqual(otherModifier.LeftIndentation)
                      && RightIndentation.IsDataEqual(otherModifier.RightIndentation)
                      && FirstLineIndentation.IsDataEqual(otherModifier.FirstLineIndentation)
                      && HangingIndentation.IsDataEqual(otherModifier.HangingIndentation);
        }

        /// <summary>
        /// Every With method builds a new instance, even when update equals the current value, and
        /// keeps the same core.
        /// </summary>
        public BulletStyleModifier WithBulletColor(ModableValue<IColorPointer> update)
        {
            return new BulletStyleModifier(ModifierCore,
                BulletStyle,
                update,
                BulletSize,
                ListLevel,
                LeftIndentation,
                RightIndentation,
                FirstLineIndentation,
                HangingIndentation);
        }

        public BulletStyleModifier WithBulletSize(ModableValue<double> update)
        {
            return new BulletStyleModifier(ModifierCore,
                BulletStyle,
                BulletColor,
                update,
                ListLevel,
                LeftIndentation,
                RightIndentation,
                FirstLineIndentation,
                HangingIndentation);
        }

        public BulletStyleModifier WithBulletStyle(ModableValue<BulletStyle> update)
        {
            return new BulletStyleModifier(ModifierCore,
                update,
                BulletColor,
                BulletSize,
                ListLevel,
                LeftIndentation,
                RightIndentation,
                FirstLineIndentation,
                HangingIndentation);
        }

        public BulletStyleModifier WithFirstLineIndentation(ModableValue<double> update)
        {
            return new BulletStyleModifier(ModifierCore,
                BulletStyle,
                BulletColor,
                BulletSize,
                ListLevel,
                LeftIndentation,
                RightIndentation,
                update,
                HangingIndentation);
        }

        public BulletStyleModifier WithHangingIndentation(ModableValue<double> update)
        {
            return new BulletStyleModifier(ModifierCore,
                BulletStyle,
                BulletColor,
                BulletSize,
                ListLevel,
                LeftIndentation,
                RightIndentation,
                FirstLineIndentation,
                update);
        }

        /// <summary>
        /// Four constructor parameters share the type ModableValue&lt;double&gt;, in the order
        /// left, right, first-line, hanging. An argument swapped here would still compile and would
        /// send the value to the wrong ruler property.
        /// </summary>
        public BulletStyleModifier WithLeftIndentation(ModableValue<double> update)
        {
            return new BulletStyleModifier(ModifierCore,
                BulletStyle,
                BulletColor,
                BulletSize,
                ListLevel,
                update,
                RightIndentation,
                FirstLineIndentation,
                HangingIndentation);
        }

        public BulletStyleModifier WithListLevel(ModableValue<int> update)
        {
            return new BulletStyleModifier(ModifierCore,
                BulletStyle,
                BulletColor,
                BulletSize,
                update,
                LeftIndentation,
                RightIndentation,
                FirstLineIndentation,
                HangingIndentation);
        }

        /// <summary>
        /// Keeps every setting and replaces only the core, which supplies the selector that Apply
        /// uses.
        /// </summary>
        public IModifier WithModifierCore(ModifierCore update)
        {
            return new BulletStyleModifier(update,
                BulletStyle,
                BulletColor,
                BulletSize,
                ListLevel,
                LeftIndentation,
                RightIndentation,
                FirstLineIndentation,
                HangingIndentation);
        }

        /// <summary>
        /// The update takes the sixth position, right after the unchanged LeftIndentation.
        /// </summary>
        public BulletStyleModifier WithRightIndentation(ModableValue<double> update)
        {
            return new BulletStyleModifier(ModifierCore,
                BulletStyle,
                BulletColor,
                BulletSize,
                ListLevel,
                LeftIndentation,
                update,
                FirstLineIndentation,
                HangingIndentation);
        }

        //Serializer
        public sealed class Serializer : CompositeSerializer<BulletStyleModifier>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                // Slot numbers 0 to 8 follow the constructor's parameter order, one slot per
                // field.
                RegisterMember<ModifierCore>(0, nameof(Oak.Core.Modification.Modifiers.BulletStyleModifier.ModifierCore));
                RegisterMember<ModableValue<BulletStyle>>(1, nameof(Oak.Core.Modification.Modifiers.BulletStyleModifier.BulletStyle));
                RegisterMember<ModableValue<IColorPointer>>(2, nameof(Oak.Core.Modification.Modifiers.BulletStyleModifier.BulletColor));
                RegisterMember<ModableValue<double>>(3, nameof(Oak.Core.Modification.Modifiers.BulletStyleModifier.BulletSize));
                RegisterMember<ModableValue<int>>(4, nameof(Oak.Core.Modification.Modifiers.BulletStyleModifier.ListLevel));
                RegisterMember<ModableValue<double>>(5, nameof(Oak.Core.Modification.Modifiers.BulletStyleModifier.LeftIndentation));
                RegisterMember<ModableValue<double>>(6, nameof(Oak.Core.Modification.Modifiers.BulletStyleModifier.RightIndentation));
                RegisterMember<ModableValue<double>>(7, nameof(Oak.Core.Modification.Modifiers.BulletStyleModifier.FirstLineIndentation));
                RegisterMember<ModableValue<double>>(8, nameof(Oak.Core.Modification.Modifiers.BulletStyleModifier.HangingIndentation));
            }
        }
    }
}
