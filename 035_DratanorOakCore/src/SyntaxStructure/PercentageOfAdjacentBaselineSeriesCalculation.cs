/*
 * Labels waterfall plot items with their value as a percentage of an adjacent base category,
 * searched toward the next or the previous category according to ToNext, optionally alongside the
 * raw value. Calculate requires a page object as producer of the root annotation.
 * CalculateBaselinePercentRun then takes the numerator from FindNumerator, finds the enclosing
 * waterfall plot and category, and asks the plot-specific module for the base category. It forms
 * the percent from the numerator and FindDenominator's result. Category sums come from the ambient
 * context's number run cache; without a cache the label is empty.
 */
using TextRun = Dratanor.Data.Infrastructure.TextRun;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;
using System;
using System.Linq;
using System.Text;

namespace Dratanor.Oak.Core.SyntaxStructure;


public class PercentageOfAdjacentBaselineSeriesCalculation : ILabelCalculation
{
    /// <summary>
    /// None shows the percent only. ValueAndPct shows the numerator value with the percent in
    /// parentheses below it. PctAndValue shows the percent with the value in parentheses below it.
    /// </summary>
    public enum BaselineValueFormatting
    {
        None,
        ValueAndPct,
        PctAndValue
    }

    /// <summary>
    /// These presets cover the six combinations of direction and format, each built fresh on read.
    /// The public constructor accepts the same combinations directly.
    /// </summary>
    public static PercentageOfAdjacentBaselineSeriesCalculation NextAndValue => new PercentageOfAdjacentBaselineSeriesCalculation(true, BaselineValueFormatting.PctAndValue);
    public static PercentageOfAdjacentBaselineSeriesCalculation Next => new PercentageOfAdjacentBaselineSeriesCalculation(true, BaselineValueFormatting.None);
    public static PercentageOfAdjacentBaselineSeriesCalculation PreviousAndValue => new PercentageOfAdjacentBaselineSeriesCalculation(false, BaselineValueFormatting.PctAndValue);
    public static PercentageOfAdjacentBaselineSeriesCalculation Previous => new PercentageOfAdjacentBaselineSeriesCalculation(false, BaselineValueFormatting.None);
    public static PercentageOfAdjacentBaselineSeriesCalculation ValueAndNext => new PercentageOfAdjacentBaselineSeriesCalculation(true, BaselineValueFormatting.ValueAndPct);
    public static PercentageOfAdjacentBaselineSeriesCalculation ValueAndPrevious => new PercentageOfAdjacentBaselineSeriesCalculation(false, BaselineValueFormatting.ValueAndPct);

    public PercentageOfAdjacentBaselineSeriesCalculation(bool toNext, BaselineValueFormatting valueFormatting)
    {
        ToNext=toNext;
        ValueFormat=valueFormatting;
    }

    public bool ToNext { get; }
    public BaselineValueFormatting ValueFormat { get; }

    /// <summary>
    /// Returns the numerator value and the percent run. A null pair means no label. A NaN percent
    /// means the plot, its category or the denominator was not found. 100 percent means no
    /// plot-category base was found in the chosen direction.
    /// </summary>
    private (NumberRun?, IInline?) CalculateBaselinePercentRun(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var cache = ambientContext.NumberRunCache;
        if (cache is null)
        {
            return (null, null);
        }
        var (numerator, closestPlot) = FindNumerator(path, cache, ambientContext, properties, calculations);
        if (numerator is null)
        {
            return (null, null);
        }
        // A total label is drawn only when its category sum matches its type: a Positive total
        // needs a sum of zero or more, and any other type needs a negative sum.
        if (path.Annotation is TotalLabelSyntaxAnnotation totalLabelAnnotation)
        {
            if (!TotalLabelNumeratorIsInRange(numerator.Number.Value, totalLabelAnnotation.Type))
            {
                return (null, null);
            }
        }
        // Ordinary labels resolve their series first and then the plot above it. Total labels skip
        // the series, so closestSeries stays null and FindDenominator falls back to the base
        // category's sum, comparing totals with totals.
        SyntaxNodePath<IWaterfallPlotSeriesAnnotation>? closestSeries = null;
        SyntaxNodePath<IWaterfallPlotSyntaxAnnotation>? closestPlotAnnotation = null;

        if (path.Annotation is not TotalLabelSyntaxAnnotation)
        {
            closestSeries = path.Parent?.GetClosest<IWaterfallPlotSeriesAnnotation>();
            closestPlotAnnotation = closestSeries?.Parent?.GetClosest<IWaterfallPlotSyntaxAnnotation>();
        }
        else
        {
            closestPlotAnnotation = path.Parent?.GetClosest<IWaterfallPlotSyntaxAnnotation>();
        }

        if (closestPlotAnnotation is null)
        {
            return (numerator, LabelCalculationModule.CreateNaNPercentTextRun(numerator.TextStyle));
        }

        if (closestPlot is null)
        {
            closestPlot = closestPlotAnnotation.Parent?.GetClosest<PlotCategoryAnnotation>();
        }
        
        if (closestPlot is null)
        {
            return (numerator, LabelCalculationModule.CreateNaNPercentTextRun(numerator.TextStyle));
        }
        ISyntaxNodePath? closestBase = null;
        // The base category search depends on the plot kind. For any other kind closestBase stays
        // null, and the label reads 100 percent.
        if (closestPlotAnnotation.Annotation is WaterfallPlotSyntaxAnnotation w)
        {
            closestBase = WaterfallPlotModule.FindClosestBaseCategory(w, closestPlot, path, ambientContext, properties, calculations, ToNext);
        }
        else if (closestPlotAnnotation.Annotation is WaterfallFlexPlotSyntaxAnnotation)
        {
            closestBase = WaterfallFlexCalculationModule.FindClosestBaseCategory(closestPlot, ambientContext, properties, calculations, ToNext);
        }
        if (closestBase is null || closestBase?.Current.Annotation is not PlotCategoryAnnotation)
        {
            return (numerator, Create100PercentTextRun(numerator.Number.CompositeFormat, numerator.TextStyle));
        }
        var denominator = FindDenominator(cache, closestBase, closestSeries, ambientContext, properties, calculations);
        if (denominator is null)
        {
            return (numerator, LabelCalculationModule.CreateNaNPercentTextRun(numerator.TextStyle));
        }
        return (numerator, LabelCalculationModule.CreatePercentRun(numerator, denominator));
    }

    /// <summary>
    /// For example, a Positive total with sum 0 is in range, while a total of another type with sum
    /// 0 is not.
    /// </summary>
    private static bool TotalLabelNumeratorIsInRange(double value, TotalLabelType type)
    {
        return type switch
        {
            TotalLabelType.Positive => value >= 0,
            _ => value < 0,
        };
    }

    /// <summary>
    /// Builds a fresh percent format from the numerator format's localization info and pairs it
    /// with the value 1, which reads as 100 percent.
    /// </summary>
    private static NumberRun Create100PercentTextRun(ICompositeNumberFormat numberFormat, TextStyle style)
    {
        var numberFormatClone = CompositeNumberFormat.CreatePercent(numberFormat.LocalizationInfo);
        return new NumberRun(new Number(1, numberFormatClone), style);
    }

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // Labels require the root annotation to be produced by a page object; otherwise no text is
        // produced.
        PageObjectKey? harvestKey = path.GetRoot().Current.Annotation.Producer switch
        {
            IPageObject pageObject => pageObject.Key,
            _ => null
        };
        if (harvestKey is null)
        {
            return Text.Empty;
        }
        // pctRun receives the numerator value and changeRun the percent run.
        var (pctRun, changeRun) = CalculateBaselinePercentRun(path, ambientContext, properties, calculations);
        if (pctRun is null || changeRun is null)
        {
            return Text.Empty;
        }
        // For example, with a value of 40 and a percent of 80%, ValueAndPct gives 40 then (80%),
        // and PctAndValue gives 80% then (40).
        if (ValueFormat == BaselineValueFormatting.ValueAndPct)
        {
            return Text.FromInlines([pctRun, new LineBreak(), TextRun.FromString("("), changeRun, TextRun.FromString(")")]);
        }
        if (ValueFormat == BaselineValueFormatting.PctAndValue)
        {
            return Text.FromInlines([changeRun,  new LineBreak(), TextRun.FromString("("), pctRun, TextRun.FromString(")")]);
        }
        return Text.FromInline(changeRun);
    }

    public override bool Equals(object? obj)
    {
        return obj is PercentageOfAdjacentBaselineSeriesCalculation other
            && ToNext == other.ToNext
            && ValueFormat == other.ValueFormat;
    }

    /// <summary>
    /// Resolves the denominator for a base category path. It takes the first waterfall plot
    /// directly below the base and, when a series is given, that series' value under it. Without a
    /// series or a series value, it uses the base category's sum from the cache. It returns null if
    /// the base has no such plot or is not a plot category.
    /// </summary>
    public static NumberRun? FindDenominator(INumberRunCache cache, ISyntaxNodePath closestBase, SyntaxNodePath<IWaterfallPlotSeriesAnnotation>? series, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var closestAncestorPlot = closestBase.GetDirectDescendents<IWaterfallPlotSyntaxAnnotation>().FirstOrDefault();
        if (closestAncestorPlot is null || closestBase?.Current.Annotation is not PlotCategoryAnnotation closestPlotCategory)
        {
            return null;
        }
        NumberRun? seriesValue = null;
        if (series is not null)
        {
            seriesValue = LabelCalculationModule.CalculateValueOfSingleSeriesUnderPlotNode(series.Annotation.Key, closestAncestorPlot, ambientContext, properties, calculations);
        }
        if (seriesValue is not null)
        {
            return seriesValue;
        }
        return cache.GetCategorySum(closestBase!, ambientContext, properties, calculations, false);
    }

    /// <summary>
    /// Resolves the numerator. Ordinary labels use their series value and return no category. Total
    /// labels use the sum of their closest plot category and also return that category, so the
    /// caller does not search for it again.
    /// </summary>
    public static (NumberRun? totalValue, SyntaxNodePath<PlotCategoryAnnotation>? categoryPath) FindNumerator(SyntaxNodePath<ILabelAnnotation> labelPath, INumberRunCache cache, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        if (labelPath.Annotation is not TotalLabelSyntaxAnnotation)
        {
            return (LabelCalculationModule.CalculateSeriesValue(labelPath, ambientContext, properties, calculations), null);
        }
        var closestPlotCategory = labelPath.Parent?.GetClosest<PlotCategoryAnnotation>();
        if (closestPlotCategory is null)
        {
            return (null, null);
        }
        return (cache.GetCategorySum(closestPlotCategory, ambientContext, properties, calculations, false), closestPlotCategory);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(ToNext, ValueFormat);
    }


    public class Serializer : CompositeSerializer<PercentageOfAdjacentBaselineSeriesCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<bool>(0, nameof(PercentageOfAdjacentBaselineSeriesCalculation.ToNext));
            RegisterMember<BaselineValueFormatting>(1, nameof(ValueFormat));
        }
    }
}
