/*
 * Holds one immutable set of paragraph settings for text: alignment, wrapping, list bullets,
 * indentation, spacing and line height. Each setting is a ModableValue with a mode, and Apply
 * writes onto the package only the settings that are not left to Inherit, all scoped by the
 * selector from ModifierCore. Changes go through With methods, which copy every field into a new
 * instance, and IsDataEqual compares all thirteen fields. The nested Serializer stores the fields
 * under fixed indices. Its Migrate step fills in defaults and turns the values stored at indices 1
 * and 6 into values for indices 4 and 12.
 */
using System;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class ParagraphStyleModifier : IModifier, ISyntaxModifier
{
    /// <summary>
    /// Takes every field by position. Each With method and Default call it in this order, so a new
    /// parameter has to be added to each of those calls.
    /// </summary>
    private ParagraphStyleModifier(
        ModifierCore modifierCore,
        ModableValue<HorizontalAlignment> alignment,
        ModableValue<BulletStyle> bulletStyle,
        ModableValue<bool> wrap,
        ModableValue<int> listLevel,
        ModableValue<double> paragraphSpacing,
        ModableValue<DoubleT> lineHeight,
        ModableValue<double> leftIndentation,
        ModableValue<double> rightIndentation,
        ModableValue<double> firstLineIndentation,
        ModableValue<double> hangingIndentation,
        ModableValue<IColorPointer> bulletColor,
        ModableValue<double> bulletSize)
    {
        ModifierCore = modifierCore;
        Alignment = alignment;
        BulletStyle = bulletStyle;
        Wrap = wrap;
        ListLevel = listLevel;
        ParagraphSpacing = paragraphSpacing;
        LineHeight = lineHeight;
        LeftIndentation = leftIndentation;
        RightIndentation = rightIndentation;
        FirstLineIndentation = firstLineIndentation;
        HangingIndentation = hangingIndentation;
        BulletColor = bulletColor;
        BulletSize = bulletSize;
    }

    /// <summary>
    /// These shared defaults are all in Inherit mode, and they are also given to Migrate as
    /// migration defaults for indices 5 and 7 to 14. Because each is Inherit, Apply writes none of
    /// the values they carry, such as spacing 6 or bullet size 100, until a caller changes the
    /// mode.
    /// </summary>
    private static readonly ModableValue<IColorPointer> s_defaultBulletColor = ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(global::Grunt.Chromatics.Colors.Black));
    private static readonly ModableValue<double> s_defaultBulletSize = ModableValue<double>.Inherit(100);
    private static readonly ModableValue<double> s_defaultFirstLineIndentation = ModableValue<double>.Inherit(0);
    private static readonly ModableValue<double> s_defaultHangingIndentation = ModableValue<double>.Inherit(0);
    private static readonly ModableValue<double> s_defaultLeftIndentation = ModableValue<double>.Inherit(0);
    private static readonly ModableValue<DoubleT> s_defaultLineHeight = ModableValue<DoubleT>.Inherit(new DoubleT(1, DoubleTypeHint.Proportion));
    private static readonly ModableValue<int> s_defaultListLevel = ModableValue<int>.Inherit(0);
    private static readonly ModableValue<double> s_defaultParagraphSpacing = ModableValue<double>.Inherit(6);
    /// <summary>
    /// Lazy delays construction until Default is first read, and by then every static field is set,
    /// including s_defaultRightIndentation declared below. Building the instance eagerly here would
    /// read that field before its initializer has run.
    /// </summary>
    private static readonly Lazy<ParagraphStyleModifier> s_default = new(() => new ParagraphStyleModifier(ModifierCore.Create(), ModableValue<HorizontalAlignment>.Inherit(HorizontalAlignment.Left), ModableValue<BulletStyle>.Inherit(Dratanor.Elements.Primitives.BulletStyle.Bullet), ModableValue<bool>.Inherit(true), s_defaultListLevel, s_defaultParagraphSpacing, s_defaultLineHeight, s_defaultLeftIndentation, s_defaultRightIndentation, s_defaultFirstLineIndentation, s_defaultHangingIndentation, s_defaultBulletColor, s_defaultBulletSize));
    private static readonly ModableValue<double> s_defaultRightIndentation = ModableValue<double>.Inherit(0);

    /// <summary>
    /// Applying Default leaves a package unchanged. Alignment and wrap are Inherit, so both helpers
    /// return null, the four list settings are Inherit, so the list block is skipped, and every
    /// indentation, spacing and line-height check fails.
    /// </summary>
    public static ParagraphStyleModifier Default => s_default.Value;

    public ModableValue<HorizontalAlignment> Alignment { get; }
    public FilterDomain AvailableDomains => FilterDomain.Text;
    public ModableValue<IColorPointer> BulletColor { get; }
    public ModableValue<double> BulletSize { get; }
    public ModableValue<BulletStyle> BulletStyle { get; }
    public ModableValue<double> FirstLineIndentation { get; }
    public ModableValue<double> HangingIndentation { get; }
    public AbstractIcons Icon => AbstractIcons.ParagraphStyle;
    public ModableValue<double> LeftIndentation { get; }
    public ModableValue<DoubleT> LineHeight { get; }
    public ModableValue<int> ListLevel { get; }
    public ModifierCore ModifierCore { get; }
    public ModableValue<double> ParagraphSpacing { get; }
    public ModableValue<double> RightIndentation { get; }
    public ModableValue<bool> Wrap { get; }

    /// <summary>
    /// Gives the alignment only in Manual mode. Any other mode gives null, and Apply then sets no
    /// alignment property.
    /// </summary>
    private HorizontalAlignment? GetAlignmentValue() =>
        Alignment.Mode == SettingMode.Manual
            ? Alignment.Value
            : null;

    /// <summary>
    /// Turns the bool into a TextWrapping only in Manual mode: true gives Wrap and false gives
    /// NoWrap. Any other mode gives null, so no wrapping property is set.
    /// </summary>
    private TextWrapping? GetWrappingValue() =>
        Wrap.Mode == SettingMode.Manual
            ? (Wrap.Value ? TextWrapping.Wrap : TextWrapping.NoWrap)
            : null;

    /// <summary>
    /// Passes the package through a chain of SetProperty calls and reassigns it after each one, so
    /// every later call builds on the package the earlier call returned. A step that is skipped
    /// hands the package on untouched.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // Read once and shared by every SetProperty call below.
        var selector = ModifierCore.GetSelector();

        // Both are worked out up front and may be null, and null means that setting is left alone.
        var alignment = GetAlignmentValue();
        var wrapping = GetWrappingValue();

        // Alignment is the only property given an AllSelector that combines a ParagraphSelector
        // with the core selector; the other properties use the core selector as it is.
        if (alignment is not null)
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(alignment.Value, new AllSelector(new ParagraphSelector(), selector));

        if (wrapping is not null)
            package = package.SetProperty<TextWrappingProperty, TextWrapping>(wrapping.Value, selector);

        // One ListDefinitionProperty carries all four list settings, so it is written when any one
        // of them is not Inherit. Example: BulletStyle set to Manual Bullet with the other three
        // Inherit gives a BlendedListDefinitionValue whose style is Bullet and whose level, color
        // and size are null.
        if (BulletStyle.Mode != SettingMode.Inherit
         || ListLevel.Mode != SettingMode.Inherit
         || BulletColor.Mode != SettingMode.Inherit
         || BulletSize.Mode != SettingMode.Inherit)
        {
            // Inside the block, each setting gives a value only in Manual mode. Any other mode
            // passes null for that setting, even though a non-Inherit mode is what opened the
            // block.
            var listBulletStyleValue =
                BulletStyle.Mode == SettingMode.Manual
                    ? BulletStyle.Value
                    : (BulletStyle?)null;

            var listLevel =
                ListLevel.Mode == SettingMode.Manual
                    ? ListLevel.Value
                    : (int?)null;

            var bulletColor =
                BulletColor.Mode == SettingMode.Manual
                    ? BulletColor.Value
                    : null;

            var bulletSize =
                BulletSize.Mode == SettingMode.Manual ?
                    BulletSize.Value :
                    (double?)null;

            package = package.SetProperty<
                ListDefinitionProperty,
                IListDefinition>(
                    new BlendedListDefinitionValue(
                        listLevel,
                        listBulletStyleValue,
                        bulletColor,
                        bulletSize,
                        applyToContinuations: false,
                        PropertyOrigin.Modifier),
                    selector);
        }

        // Unlike alignment, wrapping and the list settings, the four ruler indentations, paragraph
        // spacing and line height check only for a mode other than Inherit and then write Value
        // directly. Example: LeftIndentation set to Manual 12 sets RulerLeftIndentationProperty to
        // 12.
        if (LeftIndentation.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<
                RulerLeftIndentationProperty,
                double>(LeftIndentation.Value,
                        selector);
        }

        if (RightIndentation.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<
                RulerRightIndentationProperty,
                double>(RightIndentation.Value,
                        selector);
        }

        if (FirstLineIndentation.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<
                RulerFirstLineIndentationProperty,
                double>(FirstLineIndentation.Value,
                        selector);
        }

        if (HangingIndentation.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<
                RulerHangingIndentationProperty,
                double>(HangingIndentation.Value,
                        selector);
        }

        if (ParagraphSpacing.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<
                ParagraphSpacingProperty,
                double>(ParagraphSpacing.Value,
                        selector);
        }

        // The DoubleT is passed through with its DoubleTypeHint unchanged. The default is 1,
        // tagged Proportion.
        if (LineHeight.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<
                LineHeightProperty,
                DoubleT>(LineHeight.Value,
                        selector);
        }

        return package;
    }

    /// <summary>
    /// A reference check comes first, then a check that the other modifier is also a
    /// ParagraphStyleModifier; any other modifier type is unequal. After that the fields are
    /// compared one by one, and ModifierCore uses its own IsDataEqual.
    /// </summary>
    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not ParagraphStyleModifier paragraphStyleModifier) return false;

        return ModifierCore.IsDataEqual(paragraphStyleModifier.ModifierCore) &&
               BulletStyle.IsDataEqual(paragraphStyleModifier.BulletStyle) &&
               Wrap.IsDataEqual(paragraphStyleModifier.Wrap) &&
               Alignment.IsDataEqual(paragraphStyleModifier.Alignment) &&
               ListLevel.Equals(paragraphStyleModifier.ListLevel) &&
               ParagraphSpacing.IsDataEqual(paragraphStyleModifier.ParagraphSpacing) &&
               LineHeight.IsDataEqual(paragraphStyleModifier.LineHeight) &&
               LeftIndentation.IsDataEqual(paragraphStyleModifier.LeftIndentation) &&
               RightIndentation.IsDataEqual(paragraphStyleModifier.RightIndentation) &&
               FirstLineIndentation.IsDataEqual(paragraphStyleModifier.FirstLineIndentation) &&
               HangingIndentation.IsDataEqual(paragraphStyleModifier.HangingIndentation) &&
               BulletColor.IsDataEqual(paragraphStyleModifier.BulletColor) &&
               BulletSize.IsDataEqual(paragraphStyleModifier.BulletSize);
    }

    /// <summary>
    /// Each With method copies all thirteen fields into a new instance and swaps only the named
    /// one, leaving the receiver unchanged. The position of each argument has to match the
    /// constructor order.
    /// </summary>
    public ParagraphStyleModifier WithAlignment(
        ModableValue<HorizontalAlignment> update) =>
        new(ModifierCore, update, BulletStyle, Wrap, ListLevel, ParagraphSpacing, LineHeight, LeftIndentation, RightIndentation, FirstLineIndentation, HangingIndentation, BulletColor, BulletSize);

    public ParagraphStyleModifier WithBulletColor(
        ModableValue<IColorPointer> update) =>
        new(ModifierCore, Alignment, BulletStyle, Wrap, ListLevel, ParagraphSpacing, LineHeight, LeftIndentation, RightIndentation, FirstLineIndentation, HangingIndentation, update, BulletSize);

    public ParagraphStyleModifier WithBulletSize(
        ModableValue<double> update) =>
        new(ModifierCore, Alignment, BulletStyle, Wrap, ListLevel, ParagraphSpacing, LineHeight, LeftIndentation, RightIndentation, FirstLineIndentation, HangingIndentation, BulletColor, update);

    public ParagraphStyleModifier WithBulletStyle(
        ModableValue<BulletStyle> update) =>
        new(ModifierCore, Alignment, update, Wrap, ListLevel, ParagraphSpacing, LineHeight, LeftIndentation, RightIndentation, FirstLineIndentation, HangingIndentation, BulletColor, BulletSize);

    public ParagraphStyleModifier WithFirstLineIndentation(
        ModableValue<double> update) =>
        new(ModifierCore, Alignment, BulletStyle, Wrap, ListLevel, ParagraphSpacing, LineHeight, LeftIndentation, RightIndentation, update, HangingIndentation, BulletColor, BulletSize);

    public ParagraphStyleModifier WithHangingIndentation(
        ModableValue<double> update) =>
        new(ModifierCore, Alignment, BulletStyle, Wrap, ListLevel, ParagraphSpacing, LineHeight, LeftIndentation, RightIndentation, FirstLineIndentation, update, BulletColor, BulletSize);

    public ParagraphStyleModifier WithLeftIndentation(
        ModableValue<double> update) =>
        new(ModifierCore, Alignment, BulletStyle, Wrap, ListLevel, ParagraphSpacing, LineHeight, update, RightIndentation, FirstLineIndentation, HangingIndentation, BulletColor, BulletSize);

    public ParagraphStyleModifier WithLineHeight(
        ModableValue<DoubleT> update) =>
        new(ModifierCore, Alignment, BulletStyle, Wrap, ListLevel, ParagraphSpacing, update, LeftIndentation, RightIndentation, FirstLineIndentation, HangingIndentation, BulletColor, BulletSize);

    public ParagraphStyleModifier WithListLevel(
        ModableValue<int> update) =>
        new(ModifierCore, Alignment, BulletStyle, Wrap, update, ParagraphSpacing, LineHeight, LeftIndentation, RightIndentation, FirstLineIndentation, HangingIndentation, BulletColor, BulletSize);

    /// <summary>
    /// Unlike the other With methods, this one is typed as IModifier, so callers get the interface
    /// type back; the other fields carry over unchanged.
    /// </summary>
    public IModifier WithModifierCore(ModifierCore update) =>
        new ParagraphStyleModifier(update, Alignment, BulletStyle, Wrap, ListLevel, ParagraphSpacing, LineHeight, LeftIndentation, RightIndentation, FirstLineIndentation, HangingIndentation, BulletColor, BulletSize);

    public ParagraphStyleModifier WithParagraphSpacing(
        ModableValue<double> update) =>
        new(ModifierCore, Alignment, BulletStyle, Wrap, ListLevel, update, LineHeight, LeftIndentation, RightIndentation, FirstLineIndentation, HangingIndentation, BulletColor, BulletSize);

    public ParagraphStyleModifier WithRightIndentation(
        ModableValue<double> update) =>
        new(ModifierCore, Alignment, BulletStyle, Wrap, ListLevel, ParagraphSpacing, LineHeight, LeftIndentation, update, FirstLineIndentation, HangingIndentation, BulletColor, BulletSize);

    public ParagraphStyleModifier WithWrap(
        ModableValue<bool> update) =>
        new(ModifierCore, Alignment, BulletStyle, update, ListLevel, ParagraphSpacing, LineHeight, LeftIndentation, RightIndentation, FirstLineIndentation, HangingIndentation, BulletColor, BulletSize);

    public sealed class Serializer : CompositeSerializer<ParagraphStyleModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Indices 0 to 14 are the stored layout, and Migrate reads and writes members by these
            // same numbers. Renumbering a member would send those defaults and overwrites to the
            // wrong member.
            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            // Index 1 has no member name. Its stored bool is read only in Migrate, where it can
            // become the bullet style at index 4.
            RegisterMigration<ModableValue<bool>>(1);
            RegisterMember<ModableValue<bool>>(2, nameof(Wrap));
            RegisterMember<ModableValue<HorizontalAlignment>>(3, nameof(Alignment));
            RegisterMember<ModableValue<BulletStyle>>(4, nameof(BulletStyle));
            RegisterMember<ModableValue<int>>(5, nameof(ListLevel));
            // Index 6 likewise has no member. Migrate can carry a Manual value from it into
            // HangingIndentation at index 12.
            RegisterMigration<ModableValue<double>>(6);
            RegisterMember<ModableValue<double>>(7, nameof(ParagraphSpacing));
            RegisterMember<ModableValue<DoubleT>>(8, nameof(LineHeight));
            RegisterMember<ModableValue<double>>(9, nameof(LeftIndentation));
            RegisterMember<ModableValue<double>>(10, nameof(RightIndentation));
            RegisterMember<ModableValue<double>>(11, nameof(FirstLineIndentation));
            RegisterMember<ModableValue<double>>(12, nameof(HangingIndentation));
            RegisterMember<ModableValue<IColorPointer>>(13, nameof(BulletColor));
            RegisterMember<ModableValue<double>>(14, nameof(BulletSize));
        }

        /// <summary>
        /// Works in this order: defaults for indices 5, 7 and 8, then the bullet conversion from
        /// index 1 to index 4, then the hanging conversion from index 6 to index 12, then defaults
        /// for indices 9 to 14.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(5, s_defaultListLevel);
            message.SetMigrationDefaultValue(7, s_defaultParagraphSpacing);
            message.SetMigrationDefaultValue(8, s_defaultLineHeight);

            // An old wrap flag in slot 1 is turned into a bullet style, but only when no bullet
            // style was saved. Inherit stays Inherit, true becomes Bullet, and false becomes
            // None.
            if (message.IsExplicitlySet(1) &&
                !message.IsExplicitlySet(4))
            {
                var wrapValue = message.GetMemberValue<ModableValue<bool>>(1);

                ModableValue<BulletStyle> bulletStyleValue;
                if (wrapValue.Mode == SettingMode.Inherit)
                    bulletStyleValue = ModableValue<BulletStyle>.Inherit();
                else if (wrapValue.Value)
                    bulletStyleValue = ModableValue<BulletStyle>.Manual(Dratanor.Elements.Primitives.BulletStyle.Bullet);
                else
                    bulletStyleValue = ModableValue<BulletStyle>.Manual(Dratanor.Elements.Primitives.BulletStyle.None);

                message.OverwriteValue(4, bulletStyleValue);
            }

            // Runs only when index 12 has no explicit value of its own, so a stored
            // HangingIndentation is never replaced. A value at index 6 in a mode other than Manual
            // is ignored, and index 12 gets no overwrite here.
            if (!message.IsExplicitlySet(12) &&
                message.IsExplicitlySet(6))
            {
                var hangingValue = message.GetMemberValue<ModableValue<double>>(6);
                if (hangingValue.Mode == SettingMode.Manual)
                {
                    // Adds 4 to the stored amount, so Manual 10 at index 6 becomes Manual 14 at
                    // index 12.
                    var leftValue = ModableValue<double>.Manual(hangingValue.Value + 4);
                    message.OverwriteValue(12, leftValue);
                }
            }

            message.SetMigrationDefaultValue(9, s_defaultLeftIndentation);
            message.SetMigrationDefaultValue(10, s_defaultRightIndentation);
            message.SetMigrationDefaultValue(11, s_defaultFirstLineIndentation);
            message.SetMigrationDefaultValue(12, s_defaultHangingIndentation);
            message.SetMigrationDefaultValue(13, s_defaultBulletColor);
            message.SetMigrationDefaultValue(14, s_defaultBulletSize);

        }
    }
}
