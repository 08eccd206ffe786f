/*
 * Builds a label from the category name followed by the width of the Mekko plot under the label's
 * closest category. The category, its single Mekko plot and the plot's size constraint must all
 * exist, or the label is empty. Past that point, a missing width no longer blanks the label.
 */
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Diagnostics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Plotting.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class CategoryNameAndMekkoWidthCalculation : ILabelCalculation
{
    /// <summary>
    /// Created once and shared; Equals matches any instance by type.
    /// </summary>
    public static CategoryNameAndMekkoWidthCalculation Instance { get; } = new();

    private CategoryNameAndMekkoWidthCalculation()
    {
    }

    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations
    )
    {
        var categoryPath = path.GetClosest<PlotCategoryAnnotation>();

        var mekkoPlotPath = categoryPath
            ?.GetDescendents<IPlotSyntaxAnnotation>()
            .Where(x => x.Annotation.PlotKind.IsMekko())
            .ExclusiveOrDefault();

        if (categoryPath is null || mekkoPlotPath is null)
        {
            return Text.Empty;
        }

        var constraint = LabelCalculationModule.GetMekkoSizeConstraint(mekkoPlotPath);
        if (constraint is null)
        {
            return Text.Empty;
        }

        var widthRun = LabelCalculationModule.GetWidthForMekkoPlot(
            mekkoPlotPath,
            constraint,
            ambientContext,
            properties,
            calculations
        );

        // A null width does not blank the label; the name is merged with Text.Empty instead,
        // leaving just the category name.
        var widthText = widthRun is not null
            ? Text.FromInline(widthRun)
            : Text.Empty;

        // The name comes from the label path itself, not from categoryPath.
        return LabelCalculationModule.GetNameForCategory(path, ambientContext).Merge(widthText);
    }

    public override bool Equals(object? obj) => obj is CategoryNameAndMekkoWidthCalculation;

    public override int GetHashCode() => 6;

    public class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<CategoryNameAndMekkoWidthCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
