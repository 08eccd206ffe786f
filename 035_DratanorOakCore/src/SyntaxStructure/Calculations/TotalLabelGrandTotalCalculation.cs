/*
 * Builds a total label that shows a category's sum as a percent of the grand total, under the same
 * sign filter as the other total-label calculations. It needs the nearest category and total-label
 * nodes on the path, a grand total from the ambient context's number-run cache, and a category
 * sum; if any of these is missing, the label is empty.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Calculations;

public class TotalLabelGrandTotalCalculation : ILabelCalculation
{
    public static TotalLabelGrandTotalCalculation Instance => new();

    private TotalLabelGrandTotalCalculation()
    {
    }

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var closestCategoryNode = path.GetClosest<PlotCategoryAnnotation>();
        var closestTotalLabelSyntaxNode = path.GetClosest<TotalLabelSyntaxAnnotation>();

        if (closestTotalLabelSyntaxNode == null || closestCategoryNode == null)
        {
            return Text.Empty;
        }

        // When the context has no number-run cache, the null-conditional yields null and the label
        // ends up empty below.
        var totalGrandTotal =
            ambientContext.NumberRunCache?.GetGrandTotal(path, ambientContext, properties, calculations);

        var categorySum =
            LabelCalculationModule.CalculateCategorySum(closestCategoryNode, ambientContext, properties,
                calculations);

        if (totalGrandTotal == null || categorySum == null)
        {
            return Text.Empty;
        }

        // The percent run is built before the sign check, so it is discarded whenever the filter
        // rejects the sum.
        var percentRun = LabelCalculationModule.CreatePercentRun(categorySum, totalGrandTotal);

        switch (closestTotalLabelSyntaxNode.Annotation.Type)
        {
            case TotalLabelType.Positive:
                if (categorySum.Number.Value < 0)
                {
                    return Text.Empty;
                }

                break;
            case TotalLabelType.Negative:
                if (categorySum.Number.Value >= 0)
                {
                    return Text.Empty;
                }

                break;
        }

        // The result holds the percent run alone, without the category name or the raw sum.
        return Text.FromInlines([percentRun]);
    }

    public override bool Equals(object? obj) => obj is TotalLabelGrandTotalCalculation;

    public override int GetHashCode() => 0;

    public class Serializer : CompositeSerializer<TotalLabelGrandTotalCalculation>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
