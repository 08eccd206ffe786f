/*
 * Holds an agenda object's style as seven customization stacks, background plus six font
 * properties, in an immutable object. Every With method builds a new instance with one stack
 * replaced. The explicit ITextStaticStyle members route that text-only interface onto those
 * methods, so generic helpers get back the same concrete type. Equals and GetHashCode cover all
 * seven stacks, and the nested serializer stores them under fixed indices, defaulting the
 * font-family stack to empty during migration.
 */
using System;
using System.Collections.Generic;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class StaticAgendaObjectStyle : IStaticAgendaObjectStyle,
    ITextStaticStyle,
    IEquatable<IStaticAgendaObjectStyle>,
    IEquatable<StaticAgendaObjectStyle>
{
    /// <summary>
    /// Calls Create on each read, so every access yields a new instance; these instances compare
    /// equal by value, not by reference.
    /// </summary>
    public static StaticAgendaObjectStyle Empty => Create();

    public static StaticAgendaObjectStyle Create() =>
        new StaticAgendaObjectStyle(
            background: StaticCustomizationStack<IColorPointer>.Empty,
            fontSize: StaticCustomizationStack<IFontSizeValue>.Empty,
            fontWeight: StaticCustomizationStack<IFontWeightValue>.Empty,
            fontStyle: StaticCustomizationStack<IFontStyleValue>.Empty,
            fontUnderline: StaticCustomizationStack<IFontUnderlineValue>.Empty,
            fontColor: StaticCustomizationStack<IFontColorValue>.Empty,
            fontFamily: StaticCustomizationStack<FontFamilyKey>.Empty);

    /// <summary>
    /// Private, so outside code gets instances from Create or the With methods.
    /// </summary>
    private StaticAgendaObjectStyle(
        StaticCustomizationStack<IColorPointer> background,
        StaticCustomizationStack<IFontSizeValue> fontSize,
        StaticCustomizationStack<IFontWeightValue> fontWeight,
        StaticCustomizationStack<IFontStyleValue> fontStyle,
        StaticCustomizationStack<IFontUnderlineValue> fontUnderline,
        StaticCustomizationStack<IFontColorValue> fontColor,
        StaticCustomizationStack<FontFamilyKey> fontFamily)
    {
        Background = background;
        FontSize = fontSize;
        FontWeight = fontWeight;
        FontStyle = fontStyle;
        FontUnderline = fontUnderline;
        FontColor = fontColor;
        FontFamily = fontFamily;
    }

    public StaticCustomizationStack<IColorPointer> Background { get; }

    public StaticCustomizationStack<IFontColorValue> FontColor { get; }

    public StaticCustomizationStack<FontFamilyKey> FontFamily { get; }

    public StaticCustomizationStack<IFontSizeValue> FontSize { get; }

    public StaticCustomizationStack<IFontStyleValue> FontStyle { get; }

    public StaticCustomizationStack<IFontUnderlineValue> FontUnderline { get; }

    public StaticCustomizationStack<IFontWeightValue> FontWeight { get; }

    /// <summary>
    /// These explicit ITextStaticStyle members forward to the public With methods, whose results
    /// are StaticAgendaObjectStyle instances. That is why the (T) casts in
    /// TextStaticStyleExtensions succeed when T is this class.
    /// </summary>
    ITextStaticStyle ITextStaticStyle.WithFontColor(StaticCustomizationStack<IFontColorValue> fontColor) =>
        WithFontColor(fontColor);

    ITextStaticStyle ITextStaticStyle.WithFontSize(StaticCustomizationStack<IFontSizeValue> fontSize) =>
        WithFontSize(fontSize);

    ITextStaticStyle ITextStaticStyle.WithFontStyle(StaticCustomizationStack<IFontStyleValue> fontStyle) =>
        WithFontStyle(fontStyle);

    ITextStaticStyle ITextStaticStyle.WithFontWeight(StaticCustomizationStack<IFontWeightValue> fontWeight) =>
        WithFontWeight(fontWeight);

    /// <summary>
    /// Only another StaticAgendaObjectStyle can be equal; null or any other
    /// IStaticAgendaObjectStyle implementation gives false.
    /// </summary>
    public bool Equals(IStaticAgendaObjectStyle? other)
        => other is StaticAgendaObjectStyle o && Equals(o);

    public bool Equals(StaticAgendaObjectStyle? other)
    {
        // A shared reference skips the seven stack comparisons.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // All seven stacks must match under their default equality; the first mismatch ends the
        // check with false.
        return EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.Equals(Background, other.Background) && EqualityComparer<StaticCustomizationStack<IFontSizeValue>>.Default.Equals(FontSize, other.FontSize) && EqualityComparer<StaticCustomizationStack<IFontWeightValue>>.Default.Equals(FontWeight, other.FontWeight) && EqualityComparer<StaticCustomizationStack<IFontStyleValue>>.Default.Equals(FontStyle, other.FontStyle) && EqualityComparer<StaticCustomizationStack<IFontUnderlineValue>>.Default.Equals(FontUnderline, other.FontUnderline) && EqualityComparer<StaticCustomizationStack<IFontColorValue>>.Default.Equals(FontColor, other.FontColor) && EqualityComparer<StaticCustomizationStack<FontFamilyKey>>.Default.Equals(FontFamily, other.FontFamily);
    }

    public override bool Equals(object? obj)
        => obj is StaticAgendaObjectStyle other && Equals(other);

    public override int GetHashCode()
    {
        unchecked
        {
            // Starts from a fixed seed and folds in the seven stack hashes one at a time. Each
            // step multiplies the running value by a constant and adds the next hash, and
            // unchecked lets the products wrap instead of throwing. Swapping two fields in this
            // sequence would change the result, but equal objects still hash alike because they
            // always go through the same sequence.
            var hash = 309013253;
            hash = hash * -1521134295 + EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.GetHashCode(Background);
            hash = hash * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontSizeValue>>.Default.GetHashCode(FontSize);
            hash = hash * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontWeightValue>>.Default.GetHashCode(FontWeight);
            hash = hash * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontStyleValue>>.Default.GetHashCode(FontStyle);
            hash = hash * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontUnderlineValue>>.Default.GetHashCode(FontUnderline);
            hash = hash * -1521134295 + EqualityComparer<StaticCustomizationStack<IFontColorValue>>.Default.GetHashCode(FontColor);
            hash = hash * -1521134295 + EqualityComparer<StaticCustomizationStack<FontFamilyKey>>.Default.GetHashCode(FontFamily);
            return hash;
        }
    }

    /// <summary>
    /// Each With method copies the other six stacks unchanged into a new instance and puts the
    /// update in its own position; the receiver is left as it was.
    /// </summary>
    public IStaticAgendaObjectStyle WithBackground(StaticCustomizationStack<IColorPointer> update) =>
        new StaticAgendaObjectStyle(update, FontSize, FontWeight, FontStyle, FontUnderline, FontColor, FontFamily);

    public IStaticAgendaObjectStyle WithFontColor(StaticCustomizationStack<IFontColorValue> update) =>
        new StaticAgendaObjectStyle(Background, FontSize, FontWeight, FontStyle, FontUnderline, update, FontFamily);

    public IStaticAgendaObjectStyle WithFontFamily(StaticCustomizationStack<FontFamilyKey> update) =>
        new StaticAgendaObjectStyle(Background, FontSize, FontWeight, FontStyle, FontUnderline, FontColor, update);

    public IStaticAgendaObjectStyle WithFontSize(StaticCustomizationStack<IFontSizeValue> update) =>
        new StaticAgendaObjectStyle(Background, update, FontWeight, FontStyle, FontUnderline, FontColor, FontFamily);

    public IStaticAgendaObjectStyle WithFontStyle(StaticCustomizationStack<IFontStyleValue> update) =>
        new StaticAgendaObjectStyle(Background, FontSize, FontWeight, update, FontUnderline, FontColor, FontFamily);

    /// <summary>
    /// Unlike its siblings this returns ITextStaticStyle, so it serves directly as the
    /// ITextStaticStyle.WithFontUnderline implementation without an explicit forwarder.
    /// </summary>
    public ITextStaticStyle WithFontUnderline(StaticCustomizationStack<IFontUnderlineValue> update) =>
        new StaticAgendaObjectStyle(Background, FontSize, FontWeight, FontStyle, update, FontColor, FontFamily);

    public IStaticAgendaObjectStyle WithFontWeight(StaticCustomizationStack<IFontWeightValue> update) =>
        new StaticAgendaObjectStyle(Background, FontSize, update, FontStyle, FontUnderline, FontColor, FontFamily);

    public sealed class Serializer : CompositeSerializer<StaticAgendaObjectStyle>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // The indices, not the constructor order, define the stored layout: FontWeight is 0
            // and Background is 5. FontFamily at 6 is the member given a migration default below.
            RegisterMember<StaticCustomizationStack<IFontWeightValue>>(0, nameof(FontWeight));
            RegisterMember<StaticCustomizationStack<IFontSizeValue>>(1, nameof(FontSize));
            RegisterMember<StaticCustomizationStack<IFontStyleValue>>(2, nameof(FontStyle));
            RegisterMember<StaticCustomizationStack<IFontUnderlineValue>>(3, nameof(FontUnderline));
            RegisterMember<StaticCustomizationStack<IFontColorValue>>(4, nameof(FontColor));
            RegisterMember<StaticCustomizationStack<IColorPointer>>(5, nameof(Background));
            RegisterMember<StaticCustomizationStack<FontFamilyKey>>(6, nameof(FontFamily));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Gives member 6, FontFamily, an empty stack as its migration default, the same value
            // Create uses.
            message.SetMigrationDefaultValue(6, StaticCustomizationStack<FontFamilyKey>.Empty);
        }
    }
}
