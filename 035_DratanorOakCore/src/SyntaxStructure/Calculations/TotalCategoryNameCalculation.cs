/*
 * Produces the category name for a total label, but only when the label's sign filter admits the
 * category's sum. Both the nearest category node and the nearest total-label node on the path are
 * required; a missing node or a missing sum yields empty text.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Calculations;

public class TotalCategoryNameCalculation : ILabelCalculation
{
    /// <summary>
    /// Each read builds a fresh instance, which is harmless because Equals treats all instances
    /// alike.
    /// </summary>
    public static TotalCategoryNameCalculation Instance => new();

    private TotalCategoryNameCalculation()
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

        // The name is looked up before the sum, so it is computed even when a later check discards
        // it.
        var categoryName = LabelCalculationModule.GetNameForCategory(closestCategoryNode, ambientContext);
        var categorySum =
            LabelCalculationModule.CalculateCategorySum(closestCategoryNode, ambientContext, properties,
                calculations);

        if (categorySum is null)
        {
            return Text.Empty;
        }

        // Positive keeps zero and above, while Negative keeps only values below zero. For example,
        // a sum of -3 shows the name under Negative and empty text under Positive. Any other type
        // skips both checks and shows the name.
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

        return categoryName;
    }

    public override bool Equals(object? obj) => obj is TotalCategoryNameCalculation;

    public override int GetHashCode() => 0;

    public class Serializer : CompositeSerializer<TotalCategoryNameCalculation>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
