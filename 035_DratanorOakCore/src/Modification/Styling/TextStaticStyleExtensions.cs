using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Extension methods on top of <see cref="ITextStaticStyle"/>.
/// </summary>
public static class TextStaticStyleExtensions
{
    /// <summary>
    /// Push a font-color customization onto the style's existing stack. Convenience overload that avoids the
    /// verbose <c>StaticCustomization.Create(target, value)</c> construction at call sites.
    /// </summary>
    public static T PushFontColor<T>(this T self, IStaticCustomizationTarget target, IFontColorValue value)
        where T : ITextStaticStyle
        => self.PushFontColor(StaticCustomization.Create(target, value));

    /// <inheritdoc cref="PushFontColor{T}(T, IStaticCustomizationTarget, IFontColorValue)"/>
    public static T PushFontColor<T>(this T self, StaticCustomization<IFontColorValue> value)
        where T : ITextStaticStyle
        => WithFontColor(self, self.FontColor.Push(value));

    /// <inheritdoc cref="PushFontColor{T}(T, IStaticCustomizationTarget, IFontColorValue)"/>
    public static T PushFontSize<T>(this T self, IStaticCustomizationTarget target, IFontSizeValue value)
        where T : ITextStaticStyle
        => self.PushFontSize(StaticCustomization.Create(target, value));

    /// <inheritdoc cref="PushFontColor{T}(T, StaticCustomization{IFontColorValue})"/>
    public static T PushFontSize<T>(this T self, StaticCustomization<IFontSizeValue> value)
        where T : ITextStaticStyle
        => WithFontSize(self, self.FontSize.Push(value));

    /// <inheritdoc cref="PushFontColor{T}(T, IStaticCustomizationTarget, IFontColorValue)"/>
    public static T PushFontStyle<T>(this T self, IStaticCustomizationTarget target, IFontStyleValue value)
        where T : ITextStaticStyle
        => self.PushFontStyle(StaticCustomization.Create(target, value));

    /// <inheritdoc cref="PushFontColor{T}(T, StaticCustomization{IFontColorValue})"/>
    public static T PushFontStyle<T>(this T self, StaticCustomization<IFontStyleValue> value)
        where T : ITextStaticStyle
        => WithFontStyle(self, self.FontStyle.Push(value));

    /// <inheritdoc cref="PushFontColor{T}(T, IStaticCustomizationTarget, IFontColorValue)"/>
    public static T PushFontUnderline<T>(this T self, IStaticCustomizationTarget target, IFontUnderlineValue value)
        where T : ITextStaticStyle
        => self.PushFontUnderline(StaticCustomization.Create(target, value));

    /// <inheritdoc cref="PushFontColor{T}(T, StaticCustomization{IFontColorValue})"/>
    public static T PushFontUnderline<T>(this T self, StaticCustomization<IFontUnderlineValue> value)
        where T : ITextStaticStyle
        => WithFontUnderline(self, self.FontUnderline.Push(value));

    /// <inheritdoc cref="PushFontColor{T}(T, IStaticCustomizationTarget, IFontColorValue)"/>
    public static T PushFontWeight<T>(this T self, IStaticCustomizationTarget target, IFontWeightValue value)
        where T : ITextStaticStyle
        => self.PushFontWeight(StaticCustomization.Create(target, value));

    /// <inheritdoc cref="PushFontColor{T}(T, StaticCustomization{IFontColorValue})"/>
    public static T PushFontWeight<T>(this T self, StaticCustomization<IFontWeightValue> value)
        where T : ITextStaticStyle
        => WithFontWeight(self, self.FontWeight.Push(value));

    /// <summary>
    /// Typed wrapper around <see cref="ITextStaticStyle.WithFontColor"/> that preserves
    /// the receiver's concrete type.
    /// </summary>
    public static T WithFontColor<T>(this T self, StaticCustomizationStack<IFontColorValue> fontColor)
        where T : ITextStaticStyle
        => (T)((ITextStaticStyle)self).WithFontColor(fontColor);

    /// <inheritdoc cref="WithFontColor{T}(T, StaticCustomizationStack{IFontColorValue})"/>
    public static T WithFontSize<T>(this T self, StaticCustomizationStack<IFontSizeValue> fontSize)
        where T : ITextStaticStyle
        => (T)((ITextStaticStyle)self).WithFontSize(fontSize);

    /// <inheritdoc cref="WithFontColor{T}(T, StaticCustomizationStack{IFontColorValue})"/>
    public static T WithFontStyle<T>(this T self, StaticCustomizationStack<IFontStyleValue> fontStyle)
        where T : ITextStaticStyle
        => (T)((ITextStaticStyle)self).WithFontStyle(fontStyle);

    /// <inheritdoc cref="WithFontColor{T}(T, StaticCustomizationStack{IFontColorValue})"/>
    public static T WithFontUnderline<T>(this T self, StaticCustomizationStack<IFontUnderlineValue> fontUnderline)
        where T : ITextStaticStyle
        => (T)((ITextStaticStyle)self).WithFontUnderline(fontUnderline);

    /// <inheritdoc cref="WithFontColor{T}(T, StaticCustomizationStack{IFontColorValue})"/>
    public static T WithFontWeight<T>(this T self, StaticCustomizationStack<IFontWeightValue> fontWeight)
        where T : ITextStaticStyle
        => (T)((ITextStaticStyle)self).WithFontWeight(fontWeight);
}
