/*
 * Builds a label from the closest enclosing category's name followed by that category's sum.
 * LabelCalculationModule supplies both the name and the sum from the category path, and the two
 * texts are merged in that order.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Diagnostics;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class CategoryNameAndCategorySumCalculation : ILabelCalculation
{
    /// <summary>
    /// Each read creates a new object; because Equals compares by type only, all of them count as
    /// equal.
    /// </summary>
    public static CategoryNameAndCategorySumCalculation Instance => new();

    private CategoryNameAndCategorySumCalculation()
    {
    }

    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations
    )
    {
        // Find the closest PlotCategoryAnnotation by going up the tree
        var categoryPath = path.GetClosest<PlotCategoryAnnotation>();

        if (categoryPath is null)
        {
            return Text.Empty;
        }

        var label = LabelCalculationModule.GetNameForCategory(categoryPath, ambientContext);

        var categorySum = LabelCalculationModule.CalculateCategorySum(categoryPath, ambientContext, properties, calculations);

        // The name is never returned on its own: a missing sum blanks the whole label, even though
        // the name has already been resolved.
        if (categorySum is null)
        {
            return Text.Empty;
        }

        return label.Merge(Text.FromInlines([categorySum]));
    }

    public override bool Equals(object? obj) => obj is CategoryNameAndCategorySumCalculation;

    public override int GetHashCode() => 0;

    public class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<CategoryNameAndCategorySumCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
