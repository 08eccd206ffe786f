using System.Runtime.InteropServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Calculates the name of the category followed by the grand total category percentage.
/// 
/// Use this for labels directly at the category in a stacked bar chart.
/// </summary>
public class CategoryNameAndGrandTotalCategoryCalculation : ILabelCalculation
{
    /// <summary>
    /// Gets an instance of <see cref="CategoryNameAndGrandTotalCategoryCalculation"/>.
    /// </summary>
    public static CategoryNameAndGrandTotalCategoryCalculation Instance
    {
        // Each access creates a new instance; Equals and GetHashCode treat all instances as equal.
        get => new();
    }

    private CategoryNameAndGrandTotalCategoryCalculation()
    {
    }

    /// <summary>
    /// Calculates the category name followed by the grand total category percentage.
    /// </summary>
    /// <param name="path">The path to the label annotation.</param>
    /// <param name="ambientContext">The ambient context for chart calculations.</param>
    /// <param name="properties">The property collections for resolving. Includes all chart calculations specific properties.</param>
    /// <param name="calculations">The collection of calculations.</param>
    /// <returns>A <see cref="Text"/> containing the category name and grand total percentage.</returns>
    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var cache = ambientContext.NumberRunCache;
        // Without a number run cache there are no totals to compare, so the label is empty.
        if (cache == null)
        {
            return Text.Empty;
        }

        // Get grand total
        var grandTotal = cache.GetGrandTotal(path, ambientContext, properties, calculations);

        // Get category sum
        var closestCategory = path.GetClosest<PlotCategoryAnnotation>();
        // A label that is not under a plot category has no category sum, so it gets no text.
        if (closestCategory == null)
        {
            return Text.Empty;
        }

        // The category sum counts every series of the category, line series too.
        var categorySum = cache.GetCategorySum(closestCategory, ambientContext, properties, calculations, skipLine: false);

        // Either total missing means no percentage can be formed.
        if (grandTotal == null || categorySum == null)
        {
            return Text.Empty;
        }

        // Create percentage run
        var percentRun = LabelCalculationModule.CreatePercentRun(categorySum, grandTotal);
        
        // Get category name
        var categoryName = LabelCalculationModule.GetNameForCategory(path, ambientContext);
        
        // The percent run goes after the category name, for example the name followed by a share
        // of 40 in a grand total of 200.
        return categoryName.Merge(Text.FromInlines(ImmutableCollectionsMarshal.AsImmutableArray(new IInline[] { percentRun })));
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
        // Instances carry no state, so any two are equal and share a constant hash code.
        return obj is CategoryNameAndGrandTotalCategoryCalculation;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return 0;
    }

    /// <inheritdoc />
    public class Serializer : CompositeSerializer<CategoryNameAndGrandTotalCategoryCalculation>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // Deserialization does not run the private constructor.
            SkipConstructor = true;
        }
    }
}
