/*
 * Supplies built-in default values for syntax property types. GetValue compares the requested
 * property type against each known type in turn and returns the first match. The value is cast
 * through object to TValue, so TValue must match the stored value's exact runtime type. A type
 * that is not listed throws NotImplementedException.
 */
using Grunt.Chromatics;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Data.Localization;
using Dratanor.Elements.Text;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class DefaultSyntaxPropertyFallbackResolver : ISyntaxPropertyFallbackResolver
{
    /// <summary>
    /// These static defaults are created once, so every call returns the same font family,
    /// localization, number format and pattern instances.
    /// </summary>
    private static readonly ImmutableFontFamily s_defaultFontFamily = new ImmutableFontFamily("Calibri");

    private static readonly LocalizationInfo s_defaultLocalizationInfo = LocalizationInfo.Invariant;

    private static readonly ProxyNumberFormat s_defaultNumberFormat = new(Dratanor.Data.NumberFormatting.CompositeNumberFormat.Default);

    private static readonly IPattern s_defaultPattern = new SolidPattern();

    /// <summary>
    /// Values are boxed and then cast, so value types need an exact TValue. IconCount stores the
    /// int 5, so asking for it as double throws InvalidCastException, and asking for it as int
    /// returns 5.
    /// </summary>
    public TValue GetValue<TValue>(Type propertyType)
    {
        if (propertyType == typeof(ContrastBackgroundProperty))
            return (TValue)(object)ContrastBackground.Ancestors;

        // Fill and secondary fill default to transparent, so no fill colour shows unless one is
        // set.
        if (propertyType == typeof(FillProperty))
            return (TValue)(object)Colors.Transparent;

        if (propertyType == typeof(ForegroundProperty))
            return (TValue)(object)Colors.Black;

        if (propertyType == typeof(SecondaryFillProperty))
            return (TValue)(object)Colors.Transparent;

        // This is an int, unlike most numeric defaults here, which are doubles.
        if (propertyType == typeof(IconCountProperty))
            return (TValue)(object)5;

        // The border colour defaults to RGB 70, 70, 70. The border thickness below defaults to 0
        // and border visibility to false.
        if (propertyType == typeof(BorderColorProperty))
            return (TValue)(object)Color.FromRgb(70, 70, 70);

        if (propertyType == typeof(BorderThicknessProperty))
            return (TValue)(object)0d;

        if (propertyType == typeof(BorderLineStyleProperty))
            return (TValue)(object)Dratanor.Data.Infrastructure.Content.BorderLineStyle.Solid;

        if (propertyType == typeof(ShapeTypeProperty))
            return (TValue)(object)ShapeType.RoundedRectangle;

        if (propertyType == typeof(PatternProperty))
            return (TValue)(object)s_defaultPattern;

        if (propertyType == typeof(ScaleProperty))
            return (TValue)(object)1d;

        // Width and height both default to automatic sizing.
        if (propertyType == typeof(WidthProperty))
            return (TValue)(object)ModableLength.Automatic;

        if (propertyType == typeof(HeightProperty))
            return (TValue)(object)ModableLength.Automatic;

        if (propertyType == typeof(IconProperty))
            return (TValue)(object)IconRepository.Default;

        if (propertyType == typeof(FontFamilyProperty))
            return (TValue)(object)s_defaultFontFamily;

        // The default font size is the double 11, paired with the default font family above.
        if (propertyType == typeof(FontSizeProperty))
            return (TValue)(object)11d;

        if (propertyType == typeof(FontWeightProperty))
            return (TValue)(object)FontWeights.Regular;

        if (propertyType == typeof(FontStyleProperty))
            return (TValue)(object)FontStyles.Normal;

        if (propertyType == typeof(FontStrikethroughProperty))
            return (TValue)(object)false;

        if (propertyType == typeof(FontUnderlineProperty))
            return (TValue)(object)false;

        if (propertyType == typeof(MarginProperty))
            return (TValue)(object)new Thickness(4d);

        if (propertyType == typeof(HorizontalAlignmentProperty))
            return (TValue)(object)HorizontalAlignment.Left;

        if (propertyType == typeof(VerticalAlignmentProperty))
            return (TValue)(object)VerticalAlignment.Center;

        if (propertyType == typeof(BorderVisibilityProperty))
            return (TValue)(object)false;

        if (propertyType == typeof(LineProperty))
            return (TValue)(object)Line.Solid;

        if (propertyType == typeof(SkewProperty))
            return (TValue)(object)5d;

        if (propertyType == typeof(FlatChevronProperty))
            return (TValue)(object)false;

        if (propertyType == typeof(ShapeDirectionProperty))
            return (TValue)(object)ShapeDirection.Up;

        if (propertyType == typeof(MarkerKindProperty))
            return (TValue)(object)MarkerKind.None;

        // With a positive-infinity default, adorner lines have no length limit unless one is set.
        if (propertyType == typeof(AdornerLineLengthProperty))
            return (TValue)(object)double.PositiveInfinity;

        if (propertyType == typeof(AdornerLineThicknessProperty))
            return (TValue)(object)2d;

        if (propertyType == typeof(NumberFormatProperty))
            return (TValue)(object)s_defaultNumberFormat;

        // Dates default to the ISO 8601 invariant format.
        if (propertyType == typeof(DateFormatProperty))
            return (TValue)(object)DateTimeInvariantFormat.ISO8601;

        if (propertyType == typeof(TextWrappingProperty))
            return (TValue)(object)TextWrapping.Wrap;

        if (propertyType == typeof(TextTrimmingProperty))
            return (TValue)(object)TextTrimming.None;

        if (propertyType == typeof(ListDefinitionProperty))
            return (TValue)(object)Values.ListDefinition.None;

        // All four ruler indentations default to 0.
        if (propertyType == typeof(RulerLeftIndentationProperty))
            return (TValue)(object)0d;

        if (propertyType == typeof(RulerRightIndentationProperty))
            return (TValue)(object)0d;

        if (propertyType == typeof(RulerFirstLineIndentationProperty))
            return (TValue)(object)0d;

        if (propertyType == typeof(RulerHangingIndentationProperty))
            return (TValue)(object)0d;

        if (propertyType == typeof(PositionProperty))
            return (TValue)(object)Dratanor.Elements.Primitives.Position.DirectionBased;

        if (propertyType == typeof(TickmarkPositionProperty))
            return (TValue)(object)TickmarkPosition.Outside;

        if (propertyType == typeof(ParagraphSpacingProperty))
            return (TValue)(object)0d;

        // The line height is a 1× multiplier, not an absolute length.
        if (propertyType == typeof(LineHeightProperty))
            return (TValue)(object)new DoubleT(1d, DoubleTypeHint.Multiplier);

        // ZOrder is an int 0, while rotation just below is a double 0, so each must be requested
        // with its own type.
        if (propertyType == typeof(ZOrderProperty))
            return (TValue)(object)0;

        if (propertyType == typeof(RotationProperty))
            return (TValue)(object)0d;

        if (propertyType == typeof(ImageProperty))
            return (TValue)(object)ImageResource.Empty;

        if (propertyType == typeof(LineThicknessProperty))
            return (TValue)(object)1d;

        if (propertyType == typeof(DataProperty))
            return (TValue)(object)Dratanor.Data.Infrastructure.Text.Empty;

        // Visibility defaults to false.
        if (propertyType == typeof(VisibilityProperty))
            return (TValue)(object)false;

        if (propertyType == typeof(BaselineAlignmentProperty))
            return (TValue)(object)Dratanor.Elements.Text.BaselineAlignment.Auto;

        // Internal text clipping is the one boolean here that defaults to true.
        if (propertyType == typeof(InternalTextClippingProperty))
            return (TValue)(object)true;

        if (propertyType == typeof(LocalizationInfoProperty))
            return (TValue)(object)s_defaultLocalizationInfo;

        if (propertyType == typeof(PatternProperty))
            return (TValue)(object)new SolidPattern();

        if (propertyType == typeof(CornerRadiusProperty))
            return (TValue)(object)new Thickness(0);

        // Reached for any property type not matched above.
        throw new NotImplementedException();
    }
}
