using System.Runtime.InteropServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Plotting.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Calculates the percentage width of the current category relative to the total width.
/// 
/// Use this for Mekko charts (and related charts) where each category represents
/// a fraction of the total width, showing "this category takes X% of the total size".
/// </summary>
public sealed class CategoryMekkoPercentageOfTotalWidthCalculation : ILabelCalculation
{
    /// <summary>
    /// Gets the singleton instance of <see cref="CategoryMekkoPercentageOfTotalWidthCalculation"/>.
    /// </summary>
    public static CategoryMekkoPercentageOfTotalWidthCalculation Instance { get; } = new();

    private CategoryMekkoPercentageOfTotalWidthCalculation()
    {
    }

    /// <summary>
    /// Calculates the percentage width of the current category relative to the total width.
    /// </summary>
    /// <param name="path">The path to the label annotation.</param>
    /// <param name="ambientContext">The ambient context for chart calculations.</param>
    /// <param name="properties">The property collections for resolving. Includes all chart calculations specific properties.</param>
    /// <param name="calculations">The collection of calculations.</param>
    /// <returns>A <see cref="Text"/> containing the category percentage of total width (for example "52%").</returns>
    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Needs exactly one Mekko plot under the category; ExclusiveOrDefault gives null when
        // there is none or more than one.
        var closestCategory = path.GetClosest<PlotCategoryAnnotation>();
        var closestPlot = closestCategory?.GetDescendents<IPlotSyntaxAnnotation>()
            .Where(x => x.Annotation.PlotKind.IsMekko())
            .ExclusiveOrDefault();
            
        // No category or no single Mekko plot means no label.
        if (closestCategory == null || closestPlot == null)
        {
            return Text.Empty;
        }
            
        // Without a size constraint the category width cannot be taken, so the label is empty.
        var constraint = LabelCalculationModule.GetMekkoSizeConstraint(closestPlot);
        if (constraint == null)
        {
            return Text.Empty;
        }
            
        // The category width is divided by the width over all categories, for example 26 of 50
        // gives "52%".
        var categoryWidth = LabelCalculationModule.GetWidthForMekkoPlot(closestPlot, constraint, ambientContext, properties, calculations);
        var totalWidth = LabelCalculationModule.CalculateTotalWidthForMekkoPlot(closestPlot, ambientContext, properties, calculations);
            
        // Either width missing means no percentage can be formed.
        if (categoryWidth == null || totalWidth == null)
        {
            return Text.Empty;
        }
            
        var percentRun = LabelCalculationModule.CreatePercentRun(categoryWidth, totalWidth);
        return Text.FromInlines(ImmutableCollectionsMarshal.AsImmutableArray(new IInline[] { percentRun }));
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
        return obj is CategoryMekkoPercentageOfTotalWidthCalculation;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash code is constant because all instances are equal under Equals.
        return 6;
    }

    /// <inheritdoc />
    public class Serializer : CompositeSerializer<CategoryMekkoPercentageOfTotalWidthCalculation>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // Deserialization does not run the private constructor.
            SkipConstructor = true;
        }
    }
}
