/*
 * Shows a category's summed value as the label text, filtered by the sign rule of the nearest
 * total label when there is one. Unlike the name and grand-total calculations, only the category
 * node is required.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Calculations;

using static LabelCalculationModule;

public sealed class TotalLabelNetCalculation : ILabelCalculation
{
    public static TotalLabelNetCalculation Instance => new();

    private TotalLabelNetCalculation()
    {
    }

    public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // This node may be null. The null-conditional in the switch then gives a null type that
        // matches no case, so the sum is shown whatever its sign.
        var totalLabelSyntaxNode = path.GetClosest<TotalLabelSyntaxAnnotation>();
        var plotCategoryNode = path.GetClosest<PlotCategoryAnnotation>();

        if (plotCategoryNode == null)
        {
            return Text.Empty;
        }

        var categorySum =
            CalculateCategorySum(plotCategoryNode, ambientContext, properties,
                calculations);

        if (categorySum == null)
        {
            return Text.Empty;
        }

        switch (totalLabelSyntaxNode?.Annotation.Type)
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

        // The sum itself becomes the single inline of the text.
        return Text.FromInline(categorySum);
    }

    public override bool Equals(object? obj) => obj is TotalLabelNetCalculation;

    /// <summary>
    /// Any constant hash agrees with Equals, which treats all instances as equal.
    /// </summary>
    public override int GetHashCode() => 6;

    public class Serializer : CompositeSerializer<TotalLabelNetCalculation>
    {
        protected override void Configure() => SkipConstructor = true;
    }
}
