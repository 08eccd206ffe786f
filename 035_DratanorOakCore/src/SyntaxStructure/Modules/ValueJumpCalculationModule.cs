/*
 * Computes how much a plot value changes from one category to another, both as a plain difference
 * and as a percentage, and turns each result into a formatted label run. CalculateStackedValueJump
 * reads the plot kind and the nearest auxiliary annotation from the path. For Waterfall and
 * WaterfallFlex plots it hands off to the matching waterfall module; for other kinds it sums the
 * series values of the from and to categories. The resulting FromToCalculation carries both values
 * and a LabelFormat, which the Create methods then render. The overloads that take number runs
 * compute the same figures directly and take style and localization from
 * ValueJumpLabelStyleFormat.
 */
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public static class ValueJumpCalculationModule
{
    /// <summary>
    /// Returns null when the path has no plot kind, or when the closest auxiliary annotation is not
    /// a StackedValueJumpAuxiliaryAnnotation. Waterfall kinds take a separate path, because their
    /// values come from waterfall calculations rather than from summed category series.
    /// </summary>
    public static FromToCalculation? CalculateStackedValueJump(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        PlotKind? plotKind = path.GetPlotKind();
        if (!plotKind.HasValue)
        {
            return null;
        }

        // Only the closest auxiliary annotation is checked. If a different auxiliary type sits
        // nearer on the path, the method returns null even if a stacked one lies further out.
        if (path.GetClosestAnnotationOfType<IAuxiliarySyntaxAnnotation>() is not StackedValueJumpAuxiliaryAnnotation annotation)
        {
            return null;
        }

        if ((plotKind.HasValue && plotKind.GetValueOrDefault() == PlotKind.Waterfall)
         || (plotKind.HasValue && plotKind.GetValueOrDefault() == PlotKind.WaterfallFlex))
        {
            return CalculateValueJumpWaterfall(annotation, path, ambientContext, properties, calculations, plotKind);
        }

        SyntaxPropertyResolver propertyResolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
        IBuffer<NumberRun> fromNumberRuns = LabelCalculationModule.GetSeriesValuesForCategory(path, annotation.FromCategory, propertyResolver).Memoize();
        IBuffer<NumberRun> toNumberRuns = LabelCalculationModule.GetSeriesValuesForCategory(path, annotation.ToCategory, propertyResolver).Memoize<NumberRun>();
        // Sums that are missing become 0. For example, from runs 10 and 5 with a single to run of
        // 20 give (15, 20).
        var (from, to) = GetFromToValue(fromNumberRuns, toNumberRuns);
        LabelFormat? format = ResolveLabelFormat(annotation, path, ambientContext, properties, calculations);
        if (format == null)
        {
            return null;
        }

        return new FromToCalculation(from, to, format);
    }

    public static NumberRun CreateValueJumpNumberRun(FromToCalculation calculation)
    {
        // The result is To minus From, so From 120 and To 90 give -30. Only the localization info
        // of the label's number format is kept, inside a signed format; the label's own number
        // format is otherwise dropped.
        double numberValue = calculation.To - calculation.From;
        LabelFormat format = calculation.Format;
        CompositeNumberFormat compositeNumberFormat = CompositeNumberFormat.CreateSigned(format.NumberFormat.LocalizationInfo);
        return new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(numberValue, compositeNumberFormat), format.TextStyle);
    }

    public static IInline CreateValueJumpPercentRun(FromToCalculation calculation)
    {
        // Null means From is close to zero. In that case the label becomes a literal "NaN" text
        // run, and the label's style is not applied.
        double? numberValue = GetValueJumpPercent(calculation);
        if (!numberValue.HasValue)
        {
            return new TextRun("NaN", TextStyle.Empty);
        }

        var textStyle = calculation.Format.TextStyle;
        var compositeNumberFormat = CompositeNumberFormat.CreateSignedPercent(calculation.Format.NumberFormat.LocalizationInfo);
        return new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(numberValue.Value, compositeNumberFormat), textStyle);
    }

    public static NumberRun GetValueJumpNumberRun(IEnumerable<NumberRun> fromNumberRuns, IEnumerable<NumberRun> toNumberRuns)
    {
        double numberValue = GetValueJumpValue(fromNumberRuns, toNumberRuns);
        var textStyle = ValueJumpLabelStyleFormat.GetStyle(fromNumberRuns, toNumberRuns);
        var compositeNumberFormat = CompositeNumberFormat.CreateSigned(ValueJumpLabelStyleFormat.GetFormat(fromNumberRuns, toNumberRuns).LocalizationInfo);
        return new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(numberValue, compositeNumberFormat), textStyle);
    }

    public static NumberRun GetValueJumpNumberRun(NumberRun fromNumberRun, NumberRun toNumberRun)
    {
        double numberValue = GetValueJumpValue(fromNumberRun, toNumberRun);
        var textStyle = ValueJumpLabelStyleFormat.GetStyle(fromNumberRun, toNumberRun);
        var compositeNumberFormat = CompositeNumberFormat.CreateSigned(ValueJumpLabelStyleFormat.GetFormat(fromNumberRun, toNumberRun).LocalizationInfo);
        return new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(numberValue, compositeNumberFormat), textStyle);
    }

    public static double? GetValueJumpPercent(FromToCalculation calculation)
    {
        // This guards the division below against a zero or near-zero base.
        if (calculation.From.IsCloseTo(0))
        {
            return null;
        }

        // The divisor is the absolute value of From, so a rise reads as positive even from a
        // negative base. For example, From -50 and To -25 give 25 / 50 = 0.5. The result is a
        // fraction and is not multiplied by 100.
        return (calculation.To - calculation.From) / System.Math.Abs(calculation.From);
    }

    public static double? GetValueJumpPercent(IEnumerable<NumberRun> fromNumberRuns, IEnumerable<NumberRun> toNumberRuns)
    {
        // A null from sum makes the percentage undefined, just like a zero sum does.
        double? fromSum = fromNumberRuns.SumOfValues();
        if (!fromSum.HasValue)
        {
            return null;
        }

        if (fromSum.Value.IsCloseTo(0))
        {
            return null;
        }

        double? toSum = toNumberRuns.SumOfValues();
        // A missing to sum counts as 0. For example, a from sum of 40 with no to values gives (0 -
        // 40) / 40 = -1.
        return (toSum.GetValueOrDefault() - fromSum.Value) / System.Math.Abs(fromSum.Value);
    }

    public static double? GetValueJumpPercent(NumberRun fromNumberRun, NumberRun toNumberRun)
    {
        // A null from run returns null, but a null to run is treated as 0 further down.
        if (fromNumberRun is null)
        {
            return null;
        }

        double fromValue = fromNumberRun.Number.Value;
        if (fromValue.IsCloseTo(0))
        {
            return null;
        }

        double? toValue = null;
        if (toNumberRun is not null)
        {
            toValue = toNumberRun.Number.Value;
        }

        return (toValue.GetValueOrDefault() - fromValue) / System.Math.Abs(fromValue);
    }

    public static IInline GetValueJumpPercentRun(IEnumerable<NumberRun> fromNumberRuns, IEnumerable<NumberRun> toNumberRuns)
    {
        double? numberValue = GetValueJumpPercent(fromNumberRuns, toNumberRuns);
        if (!numberValue.HasValue)
        {
            return new TextRun("NaN", TextStyle.Empty);
        }

        // Style and localization come from the runs themselves through ValueJumpLabelStyleFormat.
        // Only the localization info is carried into the signed percent format.
        var textStyle = ValueJumpLabelStyleFormat.GetStyle(fromNumberRuns, toNumberRuns);
        var compositeNumberFormat = CompositeNumberFormat.CreateSignedPercent(ValueJumpLabelStyleFormat.GetFormat(fromNumberRuns, toNumberRuns).LocalizationInfo);
        return new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(numberValue.Value, compositeNumberFormat), textStyle);
    }

    public static IInline GetValueJumpPercentRun(NumberRun fromNumberRun, NumberRun toNumberRun)
    {
        double? numberValue = GetValueJumpPercent(fromNumberRun, toNumberRun);
        if (!numberValue.HasValue)
        {
            return new TextRun("NaN", TextStyle.Empty);
        }

        var textStyle = ValueJumpLabelStyleFormat.GetStyle(fromNumberRun, toNumberRun);
        var compositeNumberFormat = CompositeNumberFormat.CreateSignedPercent(ValueJumpLabelStyleFormat.GetFormat(fromNumberRun, toNumberRun).LocalizationInfo);
        return new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(numberValue.Value, compositeNumberFormat), textStyle);
    }

    /// <summary>
    /// Both missing sums default to 0, so unlike the percentage, this always yields a number. For
    /// example, no from values and a to sum of 7 give 7.
    /// </summary>
    public static double GetValueJumpValue(IEnumerable<NumberRun> fromNumberRuns, IEnumerable<NumberRun> toNumberRuns)
    {
        double? fromSum = fromNumberRuns.SumOfValues();
        return toNumberRuns.SumOfValues().GetValueOrDefault() - fromSum.GetValueOrDefault();
    }

    public static double GetValueJumpValue(NumberRun fromNumberRun, NumberRun toNumberRun)
    {
        // A null run counts as 0. For example, a null from run and a to run of 12 give 12.
        double? fromValue = ((fromNumberRun != null) ? fromNumberRun.Number.Value : null);
        double? toValue = ((toNumberRun != null) ? toNumberRun.Number.Value : null);
        return toValue.GetValueOrDefault() - fromValue.GetValueOrDefault();
    }

    /// <summary>
    /// Unlike the non-waterfall path, this never returns null. A missing label format falls back to
    /// an empty style and the localization of CompositeNumberFormat.Default.
    /// </summary>
    private static FromToCalculation? CalculateValueJumpWaterfall(StackedValueJumpAuxiliaryAnnotation annotation, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations, PlotKind? plotKind)
    {
        SyntaxPropertyResolver propertyResolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
        LabelFormat? format = ResolveLabelFormat(annotation, path, ambientContext, properties, calculations);
        TextStyle styleFromFormat = format?.TextStyle ?? TextStyle.Empty;
        CompositeNumberFormat compositeNumberFormat = CompositeNumberFormat.CreateSigned((format?.NumberFormat ?? CompositeNumberFormat.Default).LocalizationInfo);
        (double, double)? valueJump = null;
        // Each waterfall kind has its own module, so valueJump stays null for any other kind.
        if (plotKind.GetValueOrDefault() == PlotKind.Waterfall)
        {
            valueJump = WaterfallAuxiliaryModule.CalculateValueJumpValues(annotation, path, ambientContext, properties, calculations);
        }

        if (plotKind.GetValueOrDefault() == PlotKind.WaterfallFlex)
        {
            // WaterfallFlex values are read from the global waterfall data calculation, resolved
            // through the property resolver, instead of from the path.
            valueJump = WaterfallFlexAuxiliaryModule.CalculateValueJumpValues(calculations.GetCalculation(WaterfallDataGlobalCalculation.Instance, propertyResolver), annotation);
        }

        // When the waterfall module yields no pair, a 0-to-0 calculation is returned, which makes
        // the difference 0 and the percentage undefined.
        if (!valueJump.HasValue)
        {
            return new FromToCalculation(0.0, 0.0, new LabelFormat(compositeNumberFormat, styleFromFormat));
        }

        var (from, to) = valueJump.Value;
        return new FromToCalculation(from, to, new LabelFormat(compositeNumberFormat, styleFromFormat));
    }

    /// <summary>
    /// Uses the last series node in the category and resolves its DataProperty text. A format is
    /// returned only when that text is a single NumberRun; an empty category or any other content
    /// gives null.
    /// </summary>
    private static LabelFormat? GetFormat(StructureDimensionKey targetKey, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        SyntaxPropertyResolver resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
        var seriesNodes = LabelCalculationModule.GetSeriesNodesInCategory(path, targetKey);
        if (seriesNodes.IsEmpty<SyntaxNodePath<IPlotSeriesAnnotation>>())
        {
            return null;
        }

        var text = seriesNodes.LastOrDefault()?.Pipe(nodePath => resolver.ResolveValue<Text, DataProperty>(nodePath));
        if (text == null || !text.IsSingleInline<NumberRun>(out var inline))
        {
            return null;
        }

        // The returned format reuses the composite number format and text style of that single
        // run.
        return new LabelFormat(inline.Number.CompositeFormat, inline.TextStyle);
    }

    private static (double From, double To) GetFromToValue(IEnumerable<NumberRun> fromNumberRuns, IEnumerable<NumberRun> toNumberRuns)
    {
        double? fromSum = fromNumberRuns.SumOfValues();
        double? toSum = toNumberRuns.SumOfValues();
        return (From: fromSum.GetValueOrDefault(), To: toSum.GetValueOrDefault());
    }

    /// <summary>
    /// Tries the from category first, then the to category, and finally falls back to the default
    /// number format with an empty style.
    /// </summary>
    private static LabelFormat? ResolveLabelFormat(StackedValueJumpAuxiliaryAnnotation annotation, SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        LabelFormat? labelFormat = GetFormat(annotation.FromCategory, path, ambientContext, properties, calculations);
        if (labelFormat != null)
        {
            return labelFormat;
        }

        labelFormat = GetFormat(annotation.ToCategory, path, ambientContext, properties, calculations);
        if (labelFormat != null)
        {
            return labelFormat;
        }

        return new LabelFormat(CompositeNumberFormat.Default, TextStyle.Empty);
    }
}
