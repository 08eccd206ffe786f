/*
 * Holds a plot's styling as an immutable set of 21 customization stacks, one for each styled
 * aspect such as fonts, colours, line and marker settings, label placement, visibility and date
 * format. A style starts from the all-empty Create and changes only through the With methods. Each
 * With method copies every other stack into a new instance, so existing styles are never altered.
 * Equals and GetHashCode cover the same 21 stacks. The nested Serializer maps each stack to a
 * numbered slot, and in Migrate it rebuilds the current slots from values stored under older slot
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.NumberFormatting;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Calculations.LabelCalculations;
using MigrationExtensions = Dratanor.Serialization.Composites.MigrationExtensions;

namespace Dratanor.Oak.Core.Modification.Modifiers.Settings;
// API

public sealed class StaticPlotStyle
    : ITextStaticStyle
{
    /// <summary>
    /// Built once in the static constructor and read only by LabelPlacementWithDefaults. That
    /// method puts these entries first in the array and this style's own label placements after
    /// them.
    /// </summary>
    private static StaticCustomizationStack<ILabelPlacement> s_defaultLabelPlacementStack;

    /// <summary>
    /// Seeds the default stack with two entries, one for value-axis titles and one for
    /// category-axis titles, both set to AxisTitleLabelPlacementOutside.Middle.
    /// </summary>
    static StaticPlotStyle()
    {
        s_defaultLabelPlacementStack = s_defaultLabelPlacementStack = StaticCustomizationStack.Create(
            [
                new StaticCustomization<ILabelPlacement>(
                    new AllValueAxisTitleLabelCustomizationTarget(),
                    AxisTitleLabelPlacementOutside.Middle),
                new StaticCustomization<ILabelPlacement>(
                    new CategoryAxisTitleCustomizationTarget(),
                    AxisTitleLabelPlacementOutside.Middle)
            ]);
    }

    /// <summary>
    /// This is a property, not a cached field: each read calls Create and returns a new instance
    /// rather than a shared one.
    /// </summary>
    public static StaticPlotStyle Empty => Create();

    /// <summary>
    /// Passes the Empty stack of the matching element type in each of the 21 constructor positions.
    /// The order must follow the constructor's parameter list, because several positions share a
    /// type and a swap would still compile.
    /// </summary>
    public static StaticPlotStyle Create()
        => new StaticPlotStyle(StaticCustomizationStack<ILabelPlacement>.Empty,
            StaticCustomizationStack<IFontColorValue>.Empty, StaticCustomizationStack<IFontSizeValue>.Empty,
            StaticCustomizationStack<FontFamilyKey>.Empty, StaticCustomizationStack<INumberFormatValue>.Empty,
            StaticCustomizationStack<IColorPointer>.Empty, StaticCustomizationStack<double>.Empty, StaticCustomizationStack<double>.Empty,
            StaticCustomizationStack<Line>.Empty, StaticCustomizationStack<MarkerKind>.Empty, StaticCustomizationStack<double>.Empty,
            StaticCustomizationStack<IColorPointer>.Empty, StaticCustomizationStack<Thickness>.Empty,
            StaticCustomizationStack<double>.Empty,
            StaticCustomizationStack<Dratanor.Data.Infrastructure.Text>.Empty, StaticCustomizationStack<ILabelCalculation>.Empty, StaticCustomizationStack<IFontWeightValue>.Empty,
            StaticCustomizationStack<IFontStyleValue>.Empty, StaticCustomizationStack<IFontUnderlineValue>.Empty, StaticCustomizationStack<bool>.Empty,
            StaticCustomizationStack<DateTimeInvariantFormat>.Empty);

    /// <summary>
    /// Builds the empty style and then swaps in the given placements, so a null argument reaches
    /// the constructor's check and throws ArgumentNullException.
    /// </summary>
    public static StaticPlotStyle Create(StaticCustomizationStack<ILabelPlacement> labelPlacement)
        => Create().WithLabelPlacement(labelPlacement);

    /// <summary>
    /// Only the factories and the With methods call this. It stores the stacks as given without
    /// copying them, so the instance holds the same stack objects its caller passed.
    /// </summary>
    private StaticPlotStyle(
        StaticCustomizationStack<ILabelPlacement> labelPlacement,
        StaticCustomizationStack<IFontColorValue> fontColor,
        StaticCustomizationStack<IFontSizeValue> fontSize,
        StaticCustomizationStack<FontFamilyKey> labelFontFamily,
        StaticCustomizationStack<INumberFormatValue> numberFormat,
        StaticCustomizationStack<IColorPointer> borderColor,
        StaticCustomizationStack<double> borderThickness,
        StaticCustomizationStack<double> lineThickness,
        StaticCustomizationStack<Line> lineDashStyle,
        StaticCustomizationStack<MarkerKind> markerKind,
        StaticCustomizationStack<double> markerSize,
        StaticCustomizationStack<IColorPointer> fillColor,
        StaticCustomizationStack<Thickness> cornerRadius,
        StaticCustomizationStack<double> labelRotation,
        StaticCustomizationStack<Dratanor.Data.Infrastructure.Text> labelData,
        StaticCustomizationStack<ILabelCalculation> labelCalculation,
        StaticCustomizationStack<IFontWeightValue> fontWeight,
        StaticCustomizationStack<IFontStyleValue> fontStyle,
        StaticCustomizationStack<IFontUnderlineValue> fontUnderline,
        StaticCustomizationStack<bool> visibility,
        StaticCustomizationStack<DateTimeInvariantFormat> dateFormat)
    {
        // Each stack checked here must be non-null; an empty stack is the way to say that no
        // customization applies to an aspect.
        LabelPlacement = labelPlacement ?? throw new ArgumentNullException(nameof(labelPlacement));
        FontColor = fontColor ?? throw new ArgumentNullException(nameof(fontColor));
        FontSize = fontSize ?? throw new ArgumentNullException(nameof(fontSize));
        LabelFontFamily = labelFontFamily ?? throw new ArgumentNullException(nameof(labelFontFamily));
        NumberFormat = numberFormat ?? throw new ArgumentNullException(nameof(numberFormat));
        BorderColor = borderColor ?? throw new ArgumentNullException(nameof(borderColor));
        BorderThickness = borderThickness ?? throw new ArgumentNullException(nameof(borderThickness));
        LineThickness = lineThickness ?? throw new ArgumentNullException(nameof(lineThickness));
        LineDashStyle = lineDashStyle ?? throw new ArgumentNullException(nameof(lineDashStyle));
        MarkerKind = markerKind ?? throw new ArgumentNullException(nameof(markerKind));
        MarkerSize = markerSize ?? throw new ArgumentNullException(nameof(markerSize));
        FillColor = fillColor ?? throw new ArgumentNullException(nameof(fillColor));
        LabelRotation = labelRotation ?? throw new ArgumentNullException(nameof(labelRotation));
        CornerRadius = cornerRadius;
        LabelData = labelData ?? throw new ArgumentNullException(nameof(labelData));
        LabelCalculation = labelCalculation ?? throw new ArgumentNullException(nameof(labelCalculation));
        FontWeight = fontWeight ?? throw new ArgumentNullException(nameof(fontWeight));
        FontStyle = fontStyle ?? throw new ArgumentNullException(nameof(fontStyle));
        FontUnderline = fontUnderline ?? throw new ArgumentNullException(nameof(fontUnderline));
        Visibility = visibility ?? throw new ArgumentNullException(nameof(visibility));
        DateFormat = dateFormat;
    }

    /// <summary>
    /// Each property is set once in the constructor. A different stack can be had only through a
    /// With method that returns a new style.
    /// </summary>
    public StaticCustomizationStack<ILabelPlacement> LabelPlacement { get; }
    public StaticCustomizationStack<IFontColorValue> FontColor { get; }
    public StaticCustomizationStack<IFontSizeValue> FontSize { get; }
    public StaticCustomizationStack<FontFamilyKey> LabelFontFamily { get; }
    public StaticCustomizationStack<INumberFormatValue> NumberFormat { get; }
    public StaticCustomizationStack<IColorPointer> BorderColor { get; }
    public StaticCustomizationStack<double> BorderThickness { get; }
    public StaticCustomizationStack<double> LineThickness { get; }
    public StaticCustomizationStack<Line> LineDashStyle { get; }
    public StaticCustomizationStack<MarkerKind> MarkerKind { get; }
    public StaticCustomizationStack<double> MarkerSize { get; }
    public StaticCustomizationStack<IColorPointer> FillColor { get; }
    public StaticCustomizationStack<Thickness> CornerRadius { get; }
    public StaticCustomizationStack<double> LabelRotation { get; }
    public StaticCustomizationStack<Dratanor.Data.Infrastructure.Text> LabelData { get; }
    public StaticCustomizationStack<ILabelCalculation> LabelCalculation { get; }
    public StaticCustomizationStack<IFontWeightValue> FontWeight { get; }
    public StaticCustomizationStack<IFontStyleValue> FontStyle { get; }
    public StaticCustomizationStack<IFontUnderlineValue> FontUnderline { get; }
    public StaticCustomizationStack<bool> Visibility { get; }
    public StaticCustomizationStack<DateTimeInvariantFormat> DateFormat { get; }

    // Interface

    ITextStaticStyle ITextStaticStyle.WithFontColor(StaticCustomizationStack<IFontColorValue> fontColor)
        => WithFontColor(fontColor);

    /// <summary>
    /// These explicit interface members forward to the public With methods, so code holding an
    /// ITextStaticStyle still gets a new StaticPlotStyle back, with every non-text stack carried
    /// over unchanged.
    /// </summary>
    ITextStaticStyle ITextStaticStyle.WithFontSize(StaticCustomizationStack<IFontSizeValue> fontSize)
        => WithFontSize(fontSize);

    ITextStaticStyle ITextStaticStyle.WithFontStyle(StaticCustomizationStack<IFontStyleValue> fontStyle)
        => WithFontStyle(fontStyle);

    ITextStaticStyle ITextStaticStyle.WithFontUnderline(
        StaticCustomizationStack<IFontUnderlineValue> fontUnderline)
        => WithFontUnderline(fontUnderline);

    ITextStaticStyle ITextStaticStyle.WithFontWeight(StaticCustomizationStack<IFontWeightValue> fontWeight)
        => WithFontWeight(fontWeight);

    // Equals and Hash
    public override bool Equals(object? obj)
    {
        // Two styles are equal only when all 21 stacks match under their type's default comparer.
        // A property added to the class must also be added here, to GetHashCode and to every
        // constructor call, or styles that differ in it would compare equal.
        return (obj is StaticPlotStyle that)
               && EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.Equals(this.BorderColor, that.BorderColor)
               && EqualityComparer<StaticCustomizationStack<double>>.Default.Equals(this.BorderThickness, that.BorderThickness)
               && EqualityComparer<StaticCustomizationStack<IColorPointer>>.Default.Equals(this.FillColor, that.FillColor)
               && EqualityComparer<StaticCustomizationStack<IFontColorValue>>.Default.Equals(this.FontColor, that.FontColor)
               && EqualityComparer<StaticCustomizationStack<FontFamilyKey>>.Default.Equals(this.LabelFontFamily, that.LabelFontFamily)
               && EqualityComparer<StaticCustomizationStack<ILabelPlacement>>.Default.Equals(this.LabelPlacement, that.LabelPlacement)
               && EqualityComparer<StaticCustomizationStack<IFontSizeValue>>.Default.Equals(this.FontSize, that.FontSize)
               && EqualityComparer<StaticCustomizationStack<Line>>.Default.Equals(this.LineDashStyle, that.LineDashStyle)
               && EqualityComparer<StaticCustomizationStack<double>>.Default.Equals(this.LineThickness, that.LineThickness)
               && EqualityComparer<StaticCustomizationStack<MarkerKind>>.Default.Equals(this.MarkerKind, that.MarkerKind)
               && EqualityComparer<StaticCustomizationStack<double>>.Default.Equals(this.MarkerSize, that.MarkerSize)
               && EqualityComparer<StaticCustomizationStack<INumberFormatValue>>.Default.Equals(this.NumberFormat, that.NumberFormat)
               && EqualityComparer<StaticCustomizationStack<Thickness>>.Default.Equals(this.CornerRadius, that.CornerRadius)
               && EqualityComparer<StaticCustomizationStack<double>>.Default.Equals(this.LabelRotation, that.LabelRotation)
               && EqualityComparer<StaticCustomizationStack<Dratanor.Data.Infrastructure.Text>>.Default.Equals(this.LabelData, that.LabelData)
               && EqualityComparer<StaticCustomizationStack<ILabelCalculation>>.Default.Equals(this.LabelCalculation, that.LabelCalculation)
               && EqualityComparer<StaticCustomizationStack<IFontWeightValue>>.Default.Equals(this.FontWeight, that.FontWeight)
               && EqualityComparer<StaticCustomizationStack<IFontStyleValue>>.Default.Equals(this.FontStyle, that.FontStyle)
               && EqualityComparer<StaticCustomizationStack<IFontUnderlineValue>>.Default.Equals(this.FontUnderline, that.FontUnderline)
               && EqualityComparer<StaticCustomizationStack<bool>>.Default.Equals(this.Visibility, that.Visibility)
               && EqualityComparer<StaticCustomizationStack<DateTimeInvariantFormat>>.Default.Equals(this.DateFormat, that.DateFormat);
    }

    public override int GetHashCode()
    {
        // Adds the same 21 stacks that Equals compares, so equal styles give equal hashes. The
        // order of the Add calls changes the hash value but not its agreement with Equals.
        var hashCode = new HashCode();
        hashCode.Add(this.BorderColor);
        hashCode.Add(this.BorderThickness);
        hashCode.Add(this.FillColor);
        hashCode.Add(this.FontColor);
        hashCode.Add(this.LabelFontFamily);
        hashCode.Add(this.LabelPlacement);
        hashCode.Add(this.FontSize);
        hashCode.Add(this.LineDashStyle);
        hashCode.Add(this.LineThickness);
        hashCode.Add(this.MarkerKind);
        hashCode.Add(this.MarkerSize);
        hashCode.Add(this.NumberFormat);
        hashCode.Add(this.CornerRadius);
        hashCode.Add(this.LabelRotation);
        hashCode.Add(this.LabelData);
        hashCode.Add(this.LabelCalculation);
        hashCode.Add(this.FontWeight);
        hashCode.Add(this.FontStyle);
        hashCode.Add(this.FontUnderline);
        hashCode.Add(this.Visibility);
        hashCode.Add(this.DateFormat);
        return hashCode.ToHashCode();
    }

    // Helpers

    public StaticCustomizationStack<ILabelPlacement> LabelPlacementWithDefaults()
        => StaticCustomizationStack.Create(s_defaultLabelPlacementStack.Customizations.AddRange(LabelPlacement.Customizations));

    // With Methods

    public StaticPlotStyle WithBorderColor(StaticCustomizationStack<IColorPointer> borderColor)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            borderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Like every With method, this passes the current stacks by position and replaces one
    /// argument. Four parameters are double stacks and two are IColorPointer stacks, so a new value
    /// in the wrong position would compile and silently restyle another aspect.
    /// </summary>
    public StaticPlotStyle WithBorderThickness(StaticCustomizationStack<double> borderThickness)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, borderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// The parameter is named for labels, yet it replaces the style's whole CornerRadius stack, the
    /// thirteenth argument. The other 20 stacks are the same objects as in this instance.
    /// </summary>
    public StaticPlotStyle WithCornerRadius(StaticCustomizationStack<Thickness> labelCornerRadius)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, labelCornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Replaces only the date format stack, the last argument. The new style shares every other
    /// stack with this one, and this instance stays as it was.
    /// </summary>
    public StaticPlotStyle WithDateFormat(StaticCustomizationStack<DateTimeInvariantFormat> dateFormat)
    => new(
        LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
        BorderColor, BorderThickness, LineThickness, LineDashStyle,
        MarkerKind, MarkerSize, FillColor, CornerRadius,
        LabelRotation, LabelData, LabelCalculation,
        FontWeight, FontStyle, FontUnderline,
        Visibility, dateFormat
    );

    /// <summary>
    /// Fill and border colour are both IColorPointer stacks. This one goes in the twelfth position,
    /// after MarkerSize, which is where the constructor reads fillColor.
    /// </summary>
    public StaticPlotStyle WithFillColor(StaticCustomizationStack<IColorPointer> fillColor)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, fillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Also reached through ITextStaticStyle.WithFontColor. Font colour is the second constructor
    /// argument, directly after label placement.
    /// </summary>
    public StaticPlotStyle WithFontColor(StaticCustomizationStack<IFontColorValue> fontColor)
        => new(
            LabelPlacement, fontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Also reached through the interface. Font size is the third argument and is typed
    /// IFontSizeValue, so it cannot be confused with the double stacks.
    /// </summary>
    public StaticPlotStyle WithFontSize(StaticCustomizationStack<IFontSizeValue> fontSize)
        => new(
            LabelPlacement, FontColor, fontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Font style is the eighteenth argument, between FontWeight and FontUnderline. These three
    /// share a position order with slots 30 to 32 in the Serializer.
    /// </summary>
    public StaticPlotStyle WithFontStyle(StaticCustomizationStack<IFontStyleValue> fontStyle)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, fontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Font underline is the nineteenth argument. For older data the Serializer builds it from the
    /// boolean stack in slot 24.
    /// </summary>
    public StaticPlotStyle WithFontUnderline(StaticCustomizationStack<IFontUnderlineValue> fontUnderline)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, fontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Font weight is the seventeenth argument and comes first of the three font-typography stacks.
    /// </summary>
    public StaticPlotStyle WithFontWeight(StaticCustomizationStack<IFontWeightValue> fontWeight)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            fontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Replaces the calculation stack, the sixteenth argument. When older data lacks one, the
    /// Serializer supplies an entry applying TotalLabelSplitCalculation to all total labels instead
    /// of an empty stack.
    /// </summary>
    public StaticPlotStyle WithLabelCalculation(StaticCustomizationStack<ILabelCalculation> labelCalculation)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, labelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Label data is the fifteenth argument. For older data the Serializer fills it by converting
    /// ITextContentV1 values into Text.
    /// </summary>
    public StaticPlotStyle WithLabelData(StaticCustomizationStack<Dratanor.Data.Infrastructure.Text> labelData)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, labelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );
    /// <summary>
    /// The font family stack is the fourth argument. For older data the Serializer builds it from
    /// the Key stack in slot 3.
    /// </summary>
    public StaticPlotStyle WithLabelFontFamily(StaticCustomizationStack<FontFamilyKey> labelFontFamily)
        => new(
            LabelPlacement, FontColor, FontSize, labelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Stores the given placements as they are. The axis-title defaults from the static constructor
    /// are not merged in here; only LabelPlacementWithDefaults adds them.
    /// </summary>
    public StaticPlotStyle WithLabelPlacement(StaticCustomizationStack<ILabelPlacement> labelPlacement)
        => new(labelPlacement, FontColor, FontSize, LabelFontFamily,
            NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Label rotation is the fourteenth argument and one of the four double stacks, so its position
    /// is the only thing that keeps it apart from the thickness and size stacks.
    /// </summary>
    public StaticPlotStyle WithLabelRotation(StaticCustomizationStack<double> labelRotation)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            labelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// The dash style stack is the ninth argument, after the two thickness stacks.
    /// </summary>
    public StaticPlotStyle WithLineDashStyle(StaticCustomizationStack<Line> lineDashStyle)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, lineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Line thickness is the eighth argument, directly after BorderThickness. Both are double
    /// stacks, so the two are easy to swap by mistake.
    /// </summary>
    public StaticPlotStyle WithLineThickness(StaticCustomizationStack<double> lineThickness)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, lineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Marker kind is the tenth argument. Its parameter type matches the property named MarkerKind.
    /// </summary>
    public StaticPlotStyle WithMarkerKind(StaticCustomizationStack<MarkerKind> markerKind)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            markerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Marker size is the eleventh argument and another double stack.
    /// </summary>
    public StaticPlotStyle WithMarkerSize(StaticCustomizationStack<double> markerSize)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, markerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// The number format stack is the fifth argument. For older data the Serializer builds it from
    /// composite formats in slot 4.
    /// </summary>
    public StaticPlotStyle WithNumberFormat(StaticCustomizationStack<INumberFormatValue> numberFormat)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, numberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            Visibility, DateFormat
        );

    /// <summary>
    /// Although the parameter is named for labels, it replaces the whole Visibility stack, the
    /// twentieth argument.
    /// </summary>
    public StaticPlotStyle WithVisibility(StaticCustomizationStack<bool> labelVisibility)
        => new(
            LabelPlacement, FontColor, FontSize, LabelFontFamily, NumberFormat,
            BorderColor, BorderThickness, LineThickness, LineDashStyle,
            MarkerKind, MarkerSize, FillColor, CornerRadius,
            LabelRotation, LabelData, LabelCalculation,
            FontWeight, FontStyle, FontUnderline,
            labelVisibility, DateFormat
        );

    // Serializer
    public sealed class Serializer
        : CompositeSerializer<StaticPlotStyle>
    {
        /// <summary>
        /// Maps each numbered slot either to a current property by name or to an older layout that
        /// Migrate reads and rewrites. Migrate refers to the same numbers, so an existing number
        /// must keep its type and meaning. Because the constructor is skipped, its null checks do
        /// not apply here; the defaults set in Migrate are what fill absent slots.
        /// </summary>
        protected override void Configure()
        {
            // Configure to skip constructor
            this.SkipConstructor = true;

            // Slot 0 holds placements in the older form. Migrate reads it to produce slots 25 and
            // 26, and the LabelPlacement property itself is read from slot 26.
            RegisterMigration<StaticCustomizationStack<ILabelPlacement>>(0);

            // Slots 1 to 5 are older layouts: 1 and 5 hold plain colours, 2 raw font sizes, 3 font
            // family keys and 4 composite number formats. Migrate converts each into a current
            // slot.
            RegisterMigration<StaticCustomizationStack<Color>>(1);
            RegisterMigration<StaticCustomizationStack<double>>(2);
            RegisterMigration<StaticCustomizationStack<Key>>(3);
            RegisterMigration<StaticCustomizationStack<ICompositeNumberFormat>>(4);
            RegisterMigration<StaticCustomizationStack<Color>>(5);
            // BorderThickness and LineThickness keep their original slots 6 and 7. Migrate gives
            // them an empty stack when the data does not carry them.
            RegisterMember<StaticCustomizationStack<double>>(6, "BorderThickness");
            RegisterMember<StaticCustomizationStack<double>>(7, "LineThickness");

            RegisterMember<StaticCustomizationStack<Line>>(8, "LineDashStyle");
            // Slots 9 and 12 are not mapped to any member. Their numbers stay registered, so no
            // new member takes them.
            RegisterObsolete(9);

            RegisterMember<StaticCustomizationStack<MarkerKind>>(10, "MarkerKind");
            RegisterMember<StaticCustomizationStack<double>>(11, "MarkerSize");
            RegisterObsolete(12);
            // Slot 13 holds fill colours as plain Color values and feeds FillColor in slot 20.
            RegisterMigration<StaticCustomizationStack<Color>>(13);
            RegisterMember<StaticCustomizationStack<double>>(14, "LabelRotation");
            // Slots 15 and 16 are read only by Migrate. Slot 15 is split into weight, style and
            // underline, and slot 16 is converted into LabelData at slot 34.
            RegisterMigration<StaticCustomizationStack<ImmutableFontStyle>>(15);
            RegisterMigration<StaticCustomizationStack<ITextContentV1>>(16);
            // LabelFontFamily is current at slot 17. When the data lacks it, Migrate builds it
            // from slot 3.
            RegisterMember<StaticCustomizationStack<FontFamilyKey>>(17, "LabelFontFamily");
            // Slot 18 is an intermediate step: Migrate fills it from slot 1 and then reads it to
            // build FontColor in slot 29.
            RegisterMigration<StaticCustomizationStack<IColorPointer>>(18);
            RegisterMember<StaticCustomizationStack<IColorPointer>>(19, "BorderColor");
            RegisterMember<StaticCustomizationStack<IColorPointer>>(20, "FillColor");
            // When LabelCalculation is absent, Migrate fills it with a single default entry.
            RegisterMember<StaticCustomizationStack<ILabelCalculation>>(21, "LabelCalculation");
            // Slots 22 to 24 hold raw weight, style and underline values. They are filled from
            // slot 15 when that slot has entries, and are then turned into the wrapped value types
            // of slots 30 to 32.
            RegisterMigration<StaticCustomizationStack<Dratanor.Library.Serializable.Typography.FontWeight>>(22);
            RegisterMigration<StaticCustomizationStack<Dratanor.Library.Serializable.Typography.FontStyle>>(23);
            RegisterMigration<StaticCustomizationStack<bool>>(24);
            // Visibility at slot 25 is produced from slot 0 when the data does not carry it.
            RegisterMember<StaticCustomizationStack<bool>>(25, "Visibility");
            RegisterMember<StaticCustomizationStack<ILabelPlacement>>(26, "LabelPlacement");
            RegisterMember<StaticCustomizationStack<DateTimeInvariantFormat>>(27, "DateFormat");

            // Slots 28 to 33 hold the wrapped value types that replace the raw values of slots 2,
            // 18, 22, 23, 24 and 4, in that order.
            RegisterMember<StaticCustomizationStack<IFontSizeValue>>(28, "FontSize");
            RegisterMember<StaticCustomizationStack<IFontColorValue>>(29, "FontColor");
            RegisterMember<StaticCustomizationStack<IFontWeightValue>>(30, "FontWeight");
            RegisterMember<StaticCustomizationStack<IFontStyleValue>>(31, "FontStyle");
            RegisterMember<StaticCustomizationStack<IFontUnderlineValue>>(32, "FontUnderline");
            RegisterMember<StaticCustomizationStack<INumberFormatValue>>(33, "NumberFormat");
            RegisterMember<StaticCustomizationStack<Dratanor.Data.Infrastructure.Text>>(34, "LabelData");
            // CornerRadius is registered last, at slot 35.
            RegisterMember<StaticCustomizationStack<Thickness>>(35, "CornerRadius");
        }

        /// <summary>
        /// Upgrades stored data slot by slot, and later steps read slots that earlier steps wrote,
        /// so the order matters. Slot 18 must exist before slot 29 is built, slots 22 to 24 before
        /// slots 30 to 32, and slot 0 is rewritten before slot 26 is derived from it.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // Gives older colour, thickness, line, marker, rotation and text slots empty stacks
            // when the data does not carry them, so later reads of those slots find a value.
            message.SetMigrationDefaultValue(
                5, StaticCustomizationStack<Color>.Empty
            );

            message.SetMigrationDefaultValue(
                6, StaticCustomizationStack<double>.Empty
            );
            message.SetMigrationDefaultValue(
                7, StaticCustomizationStack<double>.Empty
            );

            message.SetMigrationDefaultValue(
                8, StaticCustomizationStack<Line>.Empty
            );

            message.SetMigrationDefaultValue(
                10, StaticCustomizationStack<MarkerKind>.Empty
            );

            message.SetMigrationDefaultValue(
                11, StaticCustomizationStack<double>.Empty
            );

            message.SetMigrationDefaultValue(
                13, StaticCustomizationStack<Color>.Empty
            );

            message.SetMigrationDefaultValue(
                14, StaticCustomizationStack<double>.Empty
            );

            message.SetMigrationDefaultValue(
                16, StaticCustomizationStack<ITextContentV1>.Empty
            );

            // Font family has no default: data with neither slot 17 nor slot 3 cannot be read and
            // throws InvalidOperationException.
            if (!message.IsExplicitlySet(17))
            {
                if (!message.IsExplicitlySet(3))
                    throw new InvalidOperationException("Cannot migrate when the old value is missing");

                // Converts the stored Key stack into FontFamilyKey values through
                // FontFamilyKeyMigrator.
                StaticCustomizationStack<FontFamilyKey> labelFontFamily =
                    FontFamilyKeyMigrator.Migrate(message.GetMemberValue<StaticCustomizationStack<Key>>(3));

                message.OverwriteValue(17, labelFontFamily);
            }

            // Unlike the steps below, a missing slot 1 does not throw; in that case slot 18 is
            // simply not written here.
            if (!message.IsExplicitlySet(18) && message.IsExplicitlySet(1))
            {
                StaticCustomizationStack<IColorPointer> borderColorPointer =
                    ColorPointerMigrator.Migrate(message.GetMemberValue<StaticCustomizationStack<Color>>(1));

                message.OverwriteValue(18, borderColorPointer);
            }

            // BorderColor in slot 19 comes from the plain colours in slot 5, converted to colour
            // pointers. Data lacking both slots throws InvalidOperationException.
            if (!message.IsExplicitlySet(19))
            {
                if (!message.IsExplicitlySet(5))
                    throw new InvalidOperationException("Cannot migrate when the old value is missing");

                StaticCustomizationStack<IColorPointer> borderColorPointer =
                    ColorPointerMigrator.Migrate(message.GetMemberValue<StaticCustomizationStack<Color>>(5));

                message.OverwriteValue(19, borderColorPointer);
            }

            // FillColor in slot 20 comes from slot 13 in the same way, and data lacking both slots
            // throws.
            if (!message.IsExplicitlySet(20))
            {
                if (!message.IsExplicitlySet(13))
                    throw new InvalidOperationException("Cannot migrate when the old value is missing");

                StaticCustomizationStack<IColorPointer> fillColorPointer =
                    ColorPointerMigrator.Migrate(message.GetMemberValue<StaticCustomizationStack<Color>>(13));

                message.OverwriteValue(20, fillColorPointer);
            }

            // When no label calculation was stored, the style gets one entry that applies
            // TotalLabelSplitCalculation to all total labels, rather than an empty stack.
            if (!message.IsExplicitlySet(21))
            {
                var candidateLabelCalculation = StaticCustomizationStack<ILabelCalculation>.Empty
                    .Push(new StaticCustomization<ILabelCalculation>(new AllTotalLabelsCustomizationTarget(), TotalLabelSplitCalculation.Instance));

                message.OverwriteValue(21, candidateLabelCalculation);
            }

            // Each stored ImmutableFontStyle carries weight, style and underline together. They
            // are split into three parallel stacks with the same targets in the same order.
            if (message.IsExplicitlySet(15))
            {
                StaticCustomizationStack<ImmutableFontStyle> imfsStack = message.GetMemberValue<StaticCustomizationStack<ImmutableFontStyle>>(15);

                if (!imfsStack.Customizations.IsEmpty)
                {
                    // For example, two entries with targets A and B give three stacks of two
                    // entries each, A first and B second. The stacks hold the Weight, Style and
                    // Underline of those entries respectively.
                    var fontWeights = StaticCustomizationStack.Create(imfsStack.Customizations.Select(x =>
                        StaticCustomization.Create(x.Target, x.Value.Weight)).ToImmutableArray());
                    var fontStyles = StaticCustomizationStack.Create(imfsStack.Customizations.Select(x =>
                        StaticCustomization.Create(x.Target, x.Value.Style)).ToImmutableArray());
                    var fontUnderlines = StaticCustomizationStack.Create(imfsStack.Customizations.Select(x =>
                        StaticCustomization.Create(x.Target, x.Value.Underline)).ToImmutableArray());

                    // Slots 22 to 24 are overwritten only when slot 15 held at least one entry;
                    // otherwise the empty defaults below apply.
                    message.OverwriteValue(22, fontWeights);
                    message.OverwriteValue(23, fontStyles);
                    message.OverwriteValue(24, fontUnderlines);
                }
            }

            message.SetMigrationDefaultValue(22, StaticCustomizationStack<Dratanor.Library.Serializable.Typography.FontWeight>.Empty);
            message.SetMigrationDefaultValue(23, StaticCustomizationStack<Dratanor.Library.Serializable.Typography.FontStyle>.Empty);
            message.SetMigrationDefaultValue(24, StaticCustomizationStack<bool>.Empty);

            // StaticPlotStyleMigrator.MigrateLabelPlacement splits slot 0 into two parts. The
            // placement stack is written back over slot 0, and the visibility stack becomes the
            // default for slot 25.
            if (!message.IsExplicitlySet(25))
            {
                var (labelPlacement, visibility) = StaticPlotStyleMigrator.MigrateLabelPlacement(message.GetMemberValue<StaticCustomizationStack<ILabelPlacement>>(0));

                message.OverwriteValue(0, labelPlacement);
                message.SetMigrationDefaultValue(25, visibility);
            }

            // Runs after the step above, so when that step ran, slot 26 starts from the slot 0
            // placements already separated from visibility. An entry for all auxiliary labels
            // using AuxiliaryLabelPlacementDefault is then added.
            if (!message.IsExplicitlySet(26))
            {
                var labelPlacementWithAuxiliaryPlacement = message.GetMemberValue<StaticCustomizationStack<ILabelPlacement>>(0)
                    .InsertBehind(StaticCustomization.Create<ILabelPlacement>(
                        new AllAuxiliaryLabelCustomizationTarget(),
                        AuxiliaryLabelPlacementDefault.Instance));

                message.SetMigrationDefaultValue(26, labelPlacementWithAuxiliaryPlacement);
            }

            message.SetMigrationDefaultValue(27, StaticCustomizationStack<DateTimeInvariantFormat>.Empty);

            // Each call wraps every raw value from an older slot into its value type and stores
            // the result in the newer slot. For example, a raw 12.0 in slot 2 becomes new
            // ActualFontSizeValue(12.0) for FontSize in slot 28.
            StaticStyleMigrator.MigrateValues<double, IFontSizeValue>(message, 2, 28, x => new ActualFontSizeValue(x));
            // Font colour is read from slot 18, the colour-pointer form built from slot 1 above,
            // so font colour passes from Color to IColorPointer to ActualFontColorValue.
            StaticStyleMigrator.MigrateValues<IColorPointer, IFontColorValue>(message, 18, 29, x => new ActualFontColorValue(x));
            StaticStyleMigrator.MigrateValues<Dratanor.Library.Serializable.Typography.FontWeight, IFontWeightValue>(message, 22, 30, x => new ActualFontWeightValue(x));
            StaticStyleMigrator.MigrateValues<Dratanor.Library.Serializable.Typography.FontStyle, IFontStyleValue>(message, 23, 31, x => new ActualFontStyleValue(x));
            StaticStyleMigrator.MigrateValues<bool, IFontUnderlineValue>(message, 24, 32, x => new ActualFontUnderlineValue(x));
            // Number formats come from slot 4 and are wrapped as ActualNumberFormatValue for slot
            // 33.
            StaticStyleMigrator.MigrateValues<ICompositeNumberFormat, INumberFormatValue>(message, 4, 33, x => new ActualNumberFormatValue(x));

            // Converts each ITextContentV1 value with TextContentV1Migrator and keeps its target,
            // giving a stack of the same length as the source.
            static StaticCustomizationStack<Dratanor.Data.Infrastructure.Text> MigrateTextContentV1(StaticCustomizationStack<ITextContentV1> source)
                => new(source.Customizations.Select(x => new StaticCustomization<Dratanor.Data.Infrastructure.Text>(x.Target, Dratanor.Data.Migrators.TextContentV1Migrator.Migrate(x.Value))).ToImmutableArray());

            // Builds LabelData in slot 34 from slot 16, with an empty Text stack as the fallback
            // value.
            message.MigrateWithFallback<StaticCustomizationStack<ITextContentV1>, StaticCustomizationStack<Dratanor.Data.Infrastructure.Text>>(16, 34, MigrateTextContentV1, StaticCustomizationStack<Dratanor.Data.Infrastructure.Text>.Empty);

            // CornerRadius has no older source slot, so data without slot 35 gets an empty stack.
            message.SetMigrationDefaultValue(
                35, StaticCustomizationStack<Thickness>.Empty
            );
        }
    }
}
