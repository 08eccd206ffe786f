/*
 * Holds an immutable set of seventeen customization stacks that style a Gantt object: fill,
 * border, font, line, marker, label, date format and pattern settings. Create starts every stack
 * empty. Each With method returns a new instance that differs in one stack and passes the other
 * sixteen through from the current one. Equality and hashing compare all seventeen stacks by
 * value, and IsDataEqual exposes that comparison through the interface. The nested Serializer
 * stores each stack under a numeric slot. When reading, it converts the legacy slots 1, 3, 4 and 5
 * into the current font stacks and supplies defaults for the other slots.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class StaticGanttObjectStyle : IStaticGanttObjectStyle
{
    /// <summary>
    /// Calls Create on every access, so each read yields a new instance; compare results with
    /// Equals or IsDataEqual rather than by reference.
    /// </summary>
    public static StaticGanttObjectStyle Empty => Create();

    /// <summary>
    /// The constructor is private, so outside code gets a fresh instance only here. Every stack
    /// starts as its type's Empty, and the arguments must follow the constructor's parameter order.
    /// </summary>
    public static StaticGanttObjectStyle Create()
    {
        return new StaticGanttObjectStyle(
            StaticCustomizationStack<IColorPointer>.Empty,
            StaticCustomizationStack<IFontColorValue>.Empty,
            StaticCustomizationStack<FontFamilyKey>.Empty,
            StaticCustomizationStack<IFontSizeValue>.Empty,
            StaticCustomizationStack<IFontStyleValue>.Empty,
            StaticCustomizationStack<IFontWeightValue>.Empty,
            StaticCustomizationStack<double>.Empty,
            StaticCustomizationStack<MarkerKind>.Empty,
            StaticCustomizationStack<DateTimeInvariantFormat>.Empty,
            StaticCustomizationStack<double>.Empty,
            StaticCustomizationStack<bool>.Empty,
            StaticCustomizationStack<ILabelCalculation>.Empty,
            StaticCustomizationStack<ILabelPlacement>.Empty,
            StaticCustomizationStack<IColorPointer>.Empty,
            StaticCustomizationStack<Line>.Empty,
            StaticCustomizationStack<IFontUnderlineValue>.Empty,
            StaticCustomizationStack<IPattern>.Empty
        );
    }

    /// <summary>
    /// Takes the stacks in a positional order that differs from the property declaration order:
    /// border color is fourteenth, underline sixteenth and pattern last. Several parameters share a
    /// type: fill and border color are both IColorPointer stacks, and line and border thickness are
    /// both double stacks. A swapped argument in Create or a With method still compiles but stores
    /// the value in the wrong property.
    /// </summary>
    private StaticGanttObjectStyle(
        StaticCustomizationStack<IColorPointer> fillColor,
        StaticCustomizationStack<IFontColorValue> fontColor,
        StaticCustomizationStack<FontFamilyKey> fontFamily,
        StaticCustomizationStack<IFontSizeValue> fontSize,
        StaticCustomizationStack<IFontStyleValue> fontStyle,
        StaticCustomizationStack<IFontWeightValue> fontWeight,
        StaticCustomizationStack<double> lineThickness,
        StaticCustomizationStack<MarkerKind> markerKind,
        StaticCustomizationStack<DateTimeInvariantFormat> format,
        StaticCustomizationStack<double> borderThickness,
        StaticCustomizationStack<bool> labelVisibility,
        StaticCustomizationStack<ILabelCalculation> labelCalculation,
        StaticCustomizationStack<ILabelPlacement> labelPlacement,
        StaticCustomizationStack<IColorPointer> borderColor,
        StaticCustomizationStack<Line> lineDashStyle,
        StaticCustomizationStack<IFontUnderlineValue> fontUnderLine,
        StaticCustomizationStack<IPattern> pattern
    )
    {
        FillColor = fillColor;
        FontColor = fontColor;
        FontFamily = fontFamily;
        FontSize = fontSize;
        FontStyle = fontStyle;
        FontWeight = fontWeight;
        LineThickness = lineThickness;
        MarkerKind = markerKind;
        Format = format;
        BorderThickness = borderThickness;
        LabelVisibility = labelVisibility;
        LabelCalculation = labelCalculation;
        LabelPlacement = labelPlacement;
        BorderColor = borderColor;
        LineDashStyle = lineDashStyle;
        FontUnderline = fontUnderLine;
        Pattern = pattern;
    }

    /// <summary>
    /// Every property is read-only and assigned only in the constructor, so an instance does not
    /// change once built; changed values come back as new instances from the With methods.
    /// </summary>
    public StaticCustomizationStack<IColorPointer> BorderColor { get; }

    public StaticCustomizationStack<double> BorderThickness { get; }

    public StaticCustomizationStack<IColorPointer> FillColor { get; }

    public StaticCustomizationStack<IFontColorValue> FontColor { get; }

    public StaticCustomizationStack<FontFamilyKey> FontFamily { get; }

    public StaticCustomizationStack<IFontSizeValue> FontSize { get; }

    public StaticCustomizationStack<IFontStyleValue> FontStyle { get; }

    public StaticCustomizationStack<IFontUnderlineValue> FontUnderline { get; }

    public StaticCustomizationStack<IFontWeightValue> FontWeight { get; }

    public StaticCustomizationStack<DateTimeInvariantFormat> Format { get; }

    public StaticCustomizationStack<ILabelCalculation> LabelCalculation { get; }

    public StaticCustomizationStack<ILabelPlacement> LabelPlacement { get; }

    public StaticCustomizationStack<bool> LabelVisibility { get; }

    public StaticCustomizationStack<Line> LineDashStyle { get; }

    public StaticCustomizationStack<double> LineThickness { get; }

    public StaticCustomizationStack<MarkerKind> MarkerKind { get; }

    public StaticCustomizationStack<IPattern> Pattern { get; }

    /// <summary>
    /// Matches only another StaticGanttObjectStyle, so null or any other type gives false. It
    /// compares all seventeen stacks with their default equality comparers, so two separately built
    /// instances holding equal stacks are equal. A stack added to the class must be added both here
    /// and in GetHashCode to keep the two consistent.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is StaticGanttObjectStyle that &&
               EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.Equals(FillColor, that.FillColor) &&
               EqualityComparer<StaticCustomizationStack<IFontColorValue>>.Default.Equals(
                   FontColor, that.FontColor) &&
               EqualityComparer<StaticCustomizationStack<FontFamilyKey>>.Default.Equals(FontFamily, that.FontFamily) &&
               EqualityComparer<StaticCustomizationStack<IFontSizeValue>>.Default.Equals(FontSize, that.FontSize) &&
               EqualityComparer<StaticCustomizationStack<IFontStyleValue>>.Default.Equals(
                   FontStyle, that.FontStyle) &&
               EqualityComparer<StaticCustomizationStack<IFontWeightValue>>.Default.Equals(
                   FontWeight, that.FontWeight) &&
               EqualityComparer<StaticCustomizationStack<double>>.Default.Equals(LineThickness, that.LineThickness) &&
               EqualityComparer<StaticCustomizationStack<MarkerKind>>.Default.Equals(MarkerKind, that.MarkerKind) &&
               EqualityComparer<StaticCustomizationStack<DateTimeInvariantFormat>>.Default.Equals(Format, that.Format) &&
               EqualityComparer<StaticCustomizationStack<double>>.Default.Equals(
                   BorderThickness, that.BorderThickness) &&
               EqualityComparer<StaticCustomizationStack<bool>>.Default.Equals(
                   LabelVisibility, that.LabelVisibility) &&
               EqualityComparer<StaticCustomizationStack<IFontUnderlineValue>>.Default.Equals(
                   FontUnderline, that.FontUnderline) &&
               EqualityComparer<StaticCustomizationStack<ILabelCalculation>>.Default.Equals(
                   LabelCalculation, that.LabelCalculation) &&
               EqualityComparer<StaticCustomizationStack<ILabelPlacement>>.Default.Equals(
                   LabelPlacement, that.LabelPlacement) &&
               EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.Equals(
                   BorderColor, that.BorderColor) &&
               EqualityComparer<StaticCustomizationStack<Line>>.Default.Equals(LineDashStyle, that.LineDashStyle) &&
               EqualityComparer<StaticCustomizationStack<IPattern>>.Default.Equals(Pattern, that.Pattern);
    }

    /// <summary>
    /// Covers the same seventeen stacks as Equals, so instances that compare equal produce the same
    /// hash.
    /// </summary>
    public override int GetHashCode()
    {
        // Folds each stack's hash into a running value by multiplying and adding in a fixed order,
        // so the position of each stack in the sequence affects the result.
        var hashCode = 352310903;
        hashCode = hashCode * -1940649225 + EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.GetHashCode(FillColor);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<IFontColorValue>>.Default.GetHashCode(FontColor);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<FontFamilyKey>>.Default.GetHashCode(FontFamily);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<IFontSizeValue>>.Default.GetHashCode(FontSize);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<IFontStyleValue>>.Default.GetHashCode(FontStyle);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<IFontWeightValue>>.Default.GetHashCode(FontWeight);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<double>>.Default.GetHashCode(LineThickness);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<MarkerKind>>.Default.GetHashCode(MarkerKind);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<DateTimeInvariantFormat>>.Default.GetHashCode(Format);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<double>>.Default.GetHashCode(BorderThickness);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<bool>>.Default.GetHashCode(LabelVisibility);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<IFontUnderlineValue>>.Default.GetHashCode(FontUnderline);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<ILabelCalculation>>.Default.GetHashCode(LabelCalculation);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<ILabelPlacement>>.Default.GetHashCode(LabelPlacement);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.GetHashCode(BorderColor);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<Line>>.Default.GetHashCode(LineDashStyle);
        hashCode = hashCode * -1940649225 +
                   EqualityComparer<StaticCustomizationStack<IPattern>>.Default.GetHashCode(Pattern);
        return hashCode;
    }

    /// <summary>
    /// Returns true at once for the same reference and otherwise defers to Equals. A null or a
    /// different implementation of IStaticGanttObjectStyle therefore gives false, even if its
    /// stacks hold the same values.
    /// </summary>
    public bool IsDataEqual(IStaticGanttObjectStyle? other)
    {
        return ReferenceEquals(this, other) || Equals(other);
    }

    /// <summary>
    /// Leaves this instance untouched and builds a new one with only the border color stack
    /// replaced; every With method below follows the same pattern for its own stack.
    /// </summary>
    public IStaticGanttObjectStyle WithBorderColor(StaticCustomizationStack<IColorPointer> borderColor)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            borderColor, LineDashStyle, FontUnderline, Pattern);
    }

    /// <summary>
    /// Replaces the tenth argument only; LineThickness in the seventh position has the same stack
    /// type, so mixing up the two positions would not be caught by the compiler.
    /// </summary>
    public IStaticGanttObjectStyle WithBorderThickness(StaticCustomizationStack<double> borderThickness)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, borderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithFillColor(StaticCustomizationStack<IColorPointer> fillColor)
    {
        return new StaticGanttObjectStyle(fillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    /// <summary>
    /// Declared to return ITextStaticStyle, like the setters for font size, style, underline and
    /// weight, while WithFontFamily returns IStaticGanttObjectStyle. The object built is still a
    /// StaticGanttObjectStyle, so a caller needing the Gantt interface can cast the result.
    /// </summary>
    public ITextStaticStyle WithFontColor(StaticCustomizationStack<IFontColorValue> fontColor)
    {
        return new StaticGanttObjectStyle(FillColor, fontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithFontFamily(StaticCustomizationStack<FontFamilyKey> fontFamily)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, fontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public ITextStaticStyle WithFontSize(StaticCustomizationStack<IFontSizeValue> fontSize)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, fontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public ITextStaticStyle WithFontStyle(StaticCustomizationStack<IFontStyleValue> fontStyle)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, fontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    /// <summary>
    /// The new underline stack goes in the sixteenth position, between line dash style and pattern,
    /// matching the constructor's order.
    /// </summary>
    public ITextStaticStyle WithFontUnderline(StaticCustomizationStack<IFontUnderlineValue> fontUnderline)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, fontUnderline, Pattern);
    }

    public ITextStaticStyle WithFontWeight(StaticCustomizationStack<IFontWeightValue> fontWeight)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, fontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithFormat(StaticCustomizationStack<DateTimeInvariantFormat> format)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithLabelCalculation(StaticCustomizationStack<ILabelCalculation> labelCalculation)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, labelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithLabelPlacement(StaticCustomizationStack<ILabelPlacement> labelPlacement)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, labelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithLabelVisibility(StaticCustomizationStack<bool> labelVisibility)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, labelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithLineDashStyle(StaticCustomizationStack<Line> lineDashStyle)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, lineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithLineThickness(StaticCustomizationStack<double> lineThickness)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            lineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithMarkerKind(StaticCustomizationStack<MarkerKind> markerKind)
    {
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, markerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, Pattern);
    }

    public IStaticGanttObjectStyle WithPattern(StaticCustomizationStack<IPattern> pattern)
    {
        // Pattern is the last constructor argument, after FontUnderline.
        return new StaticGanttObjectStyle(FillColor, FontColor, FontFamily, FontSize, FontStyle, FontWeight,
            LineThickness, MarkerKind, Format, BorderThickness, LabelVisibility, LabelCalculation, LabelPlacement,
            BorderColor, LineDashStyle, FontUnderline, pattern);
    }

    /// <summary>
    /// Maps each stack to a numeric slot that identifies it in stored data, so existing slot
    /// numbers must keep meaning the same member and its element type.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<StaticGanttObjectStyle> 
    {
        protected override void Configure()
        {
            // Reading does not go through the private constructor; each registered member is
            // assigned by the property name given through nameof.
            SkipConstructor = true;
            RegisterMember<StaticCustomizationStack<IColorPointer>>(0, nameof(FillColor));
            // Slots 1, 3, 4 and 5 are registered only as migrations, with the legacy element types
            // IColorPointer, double, FontStyle and FontWeight. They belong to no property and are
            // read so that Migrate can convert them into slots 14, 13, 15 and 16.
            RegisterMigration<StaticCustomizationStack<IColorPointer>>(1);
            RegisterMember<StaticCustomizationStack<FontFamilyKey>>(2, nameof(FontFamily));
            RegisterMigration<StaticCustomizationStack<double>>(3);
            RegisterMigration<StaticCustomizationStack<FontStyle>>(4);
            RegisterMigration<StaticCustomizationStack<FontWeight>>(5);
            // LineThickness and BorderThickness share a stack type and are kept apart in stored
            // data only by their slots, 6 and 9.
            RegisterMember<StaticCustomizationStack<double>>(6, nameof(LineThickness));
            RegisterMember<StaticCustomizationStack<MarkerKind>>(7, nameof(MarkerKind));
            RegisterMember<StaticCustomizationStack<DateTimeInvariantFormat>>(8, nameof(Format));
            RegisterMember<StaticCustomizationStack<double>>(9, nameof(BorderThickness));
            RegisterMember<StaticCustomizationStack<bool>>(10, nameof(LabelVisibility));
            RegisterMember<StaticCustomizationStack<ILabelCalculation>>(11, nameof(LabelCalculation));
            RegisterMember<StaticCustomizationStack<ILabelPlacement>>(12, nameof(LabelPlacement));
            RegisterMember<StaticCustomizationStack<IFontSizeValue>>(13, nameof(FontSize));
            RegisterMember<StaticCustomizationStack<IFontColorValue>>(14, nameof(FontColor));
            RegisterMember<StaticCustomizationStack<IFontStyleValue>>(15, nameof(FontStyle));
            RegisterMember<StaticCustomizationStack<IFontWeightValue>>(16, nameof(FontWeight));
            RegisterMember<StaticCustomizationStack<IColorPointer>>(17, nameof(BorderColor));
            RegisterMember<StaticCustomizationStack<Line>>(18, nameof(LineDashStyle));
            RegisterMember<StaticCustomizationStack<IPattern>>(19, nameof(Pattern));
            RegisterMember<StaticCustomizationStack<IFontUnderlineValue>>(20, nameof(FontUnderline));
        }

        /// <summary>
        /// Brings incoming data up to the current slot layout. Most current slots get an empty
        /// stack as their migration default, slot 9 gets a preset stack when not explicitly set,
        /// and the four legacy slots are turned into the wrapped font value stacks.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // Defaults for the legacy font style and weight slots are set before the MigrateValues
            // calls below read slots 4 and 5.
            message.SetMigrationDefaultValue(4, StaticCustomizationStack<FontStyle>.Empty);
            message.SetMigrationDefaultValue(5, StaticCustomizationStack<FontWeight>.Empty);
            message.SetMigrationDefaultValue(6, StaticCustomizationStack<double>.Empty);
            message.SetMigrationDefaultValue(7, StaticCustomizationStack<MarkerKind>.Empty);
            message.SetMigrationDefaultValue(8, StaticCustomizationStack<DateTimeInvariantFormat>.Empty);

            // Border thickness is not defaulted to an empty stack like the other slots. When slot
            // 9 was not explicitly set, it is overwritten with a stack holding one customization
            // of 0.75 aimed at GanttAxisCustomizationTarget.
            if (!message.IsExplicitlySet(9))
                message.OverwriteValue(9,
                    StaticCustomizationStack<double>.Empty.Push(
                        new StaticCustomization<double>(new GanttAxisCustomizationTarget(), .75)));

            message.SetMigrationDefaultValue(10, StaticCustomizationStack<bool>.Empty);
            message.SetMigrationDefaultValue(11, StaticCustomizationStack<ILabelCalculation>.Empty);
            message.SetMigrationDefaultValue(12, StaticCustomizationStack<ILabelPlacement>.Empty);
            // Each MigrateValues call reads the legacy stack in its first slot and writes a stack
            // of the new element type into the second, wrapping values with the given function.
            // For example, a legacy font size of 12 in slot 3 becomes ActualFontSizeValue(12) in
            // slot 13. Color goes from slot 1 to 14, style from 4 to 15 and weight from 5 to 16.
            message.MigrateValues<double, IFontSizeValue>(3, 13, x => new ActualFontSizeValue(x));
            message.MigrateValues<IColorPointer, IFontColorValue>(1, 14, x => new ActualFontColorValue(x));
            message.MigrateValues<FontStyle, IFontStyleValue>(4, 15, x => new ActualFontStyleValue(x));
            message.MigrateValues<FontWeight, IFontWeightValue>(5, 16, x => new ActualFontWeightValue(x));
            // Border color, dash style, pattern and underline (slots 17 to 20) get empty defaults,
            // matching the empty stacks Create starts with.
            message.SetMigrationDefaultValue(17, StaticCustomizationStack<IColorPointer>.Empty);
            message.SetMigrationDefaultValue(18, StaticCustomizationStack<Line>.Empty);
            message.SetMigrationDefaultValue(19, StaticCustomizationStack<IPattern>.Empty);
            message.SetMigrationDefaultValue(20, StaticCustomizationStack<IFontUnderlineValue>.Empty);
        }
    }
}
